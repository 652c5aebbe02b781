// Stand-in for Foundation (macOS host, not available here): a mutable key/value map of objects.
namespace Foundation
{
	public class NSMutableDictionary : NSDictionary
	{
		public NSMutableDictionary() { }

		public void Add(NSObject key, NSObject value) => Items[key] = value;

		public void Remove(NSObject key) => Items.Remove(key);

		public void Clear() => Items.Clear();
	}
}
