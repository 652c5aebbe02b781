// Stand-in for Foundation (macOS host, not available here): NSArray, an immutable list of objects (here the top-level objects of a loaded nib).
using System;
using System.Collections.Generic;

namespace Foundation
{
	public class NSArray : NSObject
	{
		readonly List<NSObject> _items;

		public NSArray(params NSObject[] items) { _items = new List<NSObject>(items ?? Array.Empty<NSObject>()); }

		public nuint Count => (nuint)_items.Count;
	}
}
