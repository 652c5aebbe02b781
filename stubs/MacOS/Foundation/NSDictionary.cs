// Stand-in for Foundation (macOS host, not available here): a key/value map of objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public class NSDictionary : NSObject, IEnumerable<KeyValuePair<NSObject, NSObject>>
	{
		protected readonly Dictionary<NSObject, NSObject> Items = new Dictionary<NSObject, NSObject>();

		public NSDictionary() { }

		public NSDictionary(NSObject key, NSObject value) { Items[key] = value; }

		public NSDictionary(object key, object value) { Items[FromObject(key)] = FromObject(value); }

		public NSDictionary(object first, object second, params object[] args)
		{
			var all = new[] { first, second }.Concat(args).ToArray();
			for (var i = 0; i + 1 < all.Length; i += 2)
				Items[FromObject(all[i])] = FromObject(all[i + 1]);
		}

		public nuint Count => (nuint)Items.Count;

		public NSObject[] Keys => Items.Keys.ToArray();

		public NSObject[] Values => Items.Values.ToArray();

		public virtual NSObject this[NSObject key]
		{
			get => key != null && Items.TryGetValue(key, out var v) ? v : null;
			// Writes even into a plain NSDictionary; Xamarin's NSDictionary setter throws
			// NotSupportedException, leaving edits to NSMutableDictionary.
			set => Items[key] = value;
		}

		public virtual NSObject this[NSString key]
		{
			get => this[(NSObject)key];
			set => this[(NSObject)key] = value;
		}

		public virtual NSObject this[string key]
		{
			get => this[new NSString(key)];
			set => this[new NSString(key)] = value;
		}

		public bool ContainsKey(NSObject key) => key != null && Items.ContainsKey(key);

		/// <summary>A dictionary's value for a key is its entry of that key (as a key-value observer's change is read).</summary>
		public override NSObject ValueForKey(NSString key) => this[key];

		public bool TryGetValue(NSObject key, out NSObject value) => Items.TryGetValue(key, out value);

		public IEnumerator<KeyValuePair<NSObject, NSObject>> GetEnumerator() => Items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
