// Stand-in for Foundation (macOS host, not available here): an ordered set of row indexes.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public class NSIndexSet : NSObject, IEnumerable<nuint>
	{
		protected readonly SortedSet<nuint> Indexes = new SortedSet<nuint>();

		public NSIndexSet() { }

		public NSIndexSet(nuint value) { Indexes.Add(value); }

		public NSIndexSet(int value) { Indexes.Add((nuint)value); }

		public static NSIndexSet FromIndex(nint index) => new NSIndexSet((nuint)index);

		public static NSIndexSet FromArray(int[] items)
		{
			var set = new NSIndexSet();
			foreach (var i in items)
				set.Indexes.Add((nuint)i);
			return set;
		}

		public static NSIndexSet FromNSRange(NSRange indexRange)
		{
			var set = new NSIndexSet();
			for (var i = indexRange.Location; i < indexRange.Location + indexRange.Length; i++)
				set.Indexes.Add((nuint)i);
			return set;
		}

		public nuint Count => (nuint)Indexes.Count;

		public bool Contains(nuint index) => Indexes.Contains(index);

		public bool Contains(int index) => index >= 0 && Indexes.Contains((nuint)index);

		public nuint[] ToArray() => Indexes.ToArray();

		public IEnumerator<nuint> GetEnumerator() => Indexes.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
