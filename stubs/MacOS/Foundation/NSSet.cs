// Stand-in for Foundation (macOS host, not available here): an unordered set of objects, and its typed form.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public class NSSet : NSObject, IEnumerable<NSObject>
	{
		protected readonly HashSet<NSObject> Items;

		public NSSet() { Items = new HashSet<NSObject>(); }

		public NSSet(params NSObject[] objs) { Items = new HashSet<NSObject>(objs.Where(o => o != null)); }

		public NSSet(params object[] objs) : this(objs.Select(FromObject).ToArray()) { }

		public nuint Count => (nuint)Items.Count;

		public bool Contains(NSObject obj) => obj != null && Items.Contains(obj);

		public bool Contains(object obj) => Contains(FromObject(obj));

		public T[] ToArray<T>() where T : NSObject => Items.OfType<T>().ToArray();

		public NSObject[] ToArray() => Items.ToArray();

		public IEnumerator<NSObject> GetEnumerator() => Items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class NSSet<TKey> : NSSet, IEnumerable<TKey> where TKey : NSObject
	{
		public NSSet() { }

		public NSSet(params TKey[] objs) : base(objs.Cast<NSObject>().ToArray()) { }

		public bool Contains(TKey obj) => base.Contains(obj);

		public new TKey[] ToArray() => Items.Cast<TKey>().ToArray();

		public new IEnumerator<TKey> GetEnumerator() => Items.Cast<TKey>().GetEnumerator();
	}
}
