// Stand-in for AppKit (macOS host, not available here): a cursor; Set/Push/Pop record which cursor is current.
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
	public class NSCursor : NSObject
	{
		private static readonly Stack<NSCursor> _stack = new Stack<NSCursor>();

		private NSCursor(string name) { Name = name; }

		public string Name { get; }
		public static NSCursor ArrowCursor { get; } = new NSCursor("arrow");
		public static NSCursor PointingHandCursor { get; } = new NSCursor("pointingHand");
		public static NSCursor CurrentCursor { get; private set; } = ArrowCursor;

		public virtual void Set() { CurrentCursor = this; }
		public virtual void Push() { _stack.Push(CurrentCursor); CurrentCursor = this; }
		public virtual void Pop() { CurrentCursor = _stack.Count > 0 ? _stack.Pop() : ArrowCursor; }
	}
}
