// Stand-in for ObjCRuntime (macOS host, not available here): a selector, i.e. a method name.
namespace ObjCRuntime
{
	public class Selector
	{
		public Selector(string name) { Name = name; }

		public string Name { get; }

		public nint Handle => Name.GetHashCode();

		public override bool Equals(object obj) => obj is Selector s && s.Name == Name;
		public override int GetHashCode() => Name.GetHashCode();
		public override string ToString() => Name;
	}
}
