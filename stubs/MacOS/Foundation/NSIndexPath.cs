// Stand-in for Foundation (macOS host, not available here): a path of indexes (item within section).
using System;

namespace Foundation
{
	public class NSIndexPath : NSObject, IComparable<NSIndexPath>
	{
		readonly nint[] _indexes;

		NSIndexPath(params nint[] indexes) { _indexes = indexes; }

		public static NSIndexPath FromItemSection(nint item, nint section) => new NSIndexPath(section, item);

		public static NSIndexPath FromIndex(nuint index) => new NSIndexPath((nint)index);

		public static NSIndexPath Create(params int[] indexes) => new NSIndexPath(Array.ConvertAll(indexes, i => (nint)i));

		public int Section => (int)_indexes[0];

		/// <summary>
		/// Gives 0 for a one-index path, where the host's indexAtPosition answers NSNotFound.
		/// </summary>
		public int Item => _indexes.Length > 1 ? (int)_indexes[1] : 0;

		public nint Length => _indexes.Length;

		public int CompareTo(NSIndexPath other)
		{
			for (var i = 0; i < Math.Min(_indexes.Length, other._indexes.Length); i++)
				if (_indexes[i] != other._indexes[i])
					return _indexes[i].CompareTo(other._indexes[i]);
			return _indexes.Length.CompareTo(other._indexes.Length);
		}

		public override bool Equals(NSObject other) => other is NSIndexPath p && CompareTo(p) == 0;

		public override bool Equals(object obj) => obj is NSIndexPath p && CompareTo(p) == 0;

		public override int GetHashCode()
		{
			var h = 17;
			foreach (var i in _indexes)
				h = h * 31 + i.GetHashCode();
			return h;
		}

		public override string Description => "{" + string.Join(", ", _indexes) + "}";
	}
}
