// Stand-in for Foundation (macOS host, not available here): the archive a nib hands to views; keeps values by key.
using System.Collections.Generic;

namespace Foundation
{
	public class NSCoder : NSObject
	{
		readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public void Encode(NSObject obj, string key) => _values[key] = obj;
		public void Encode(bool value, string key) => _values[key] = value;
		public void Encode(int value, string key) => _values[key] = value;
		public void Encode(double value, string key) => _values[key] = value;
		public bool ContainsKey(string key) => _values.ContainsKey(key);
	}
}
