// Stand-in for CoreAnimation (macOS host, not available here): CATransaction, groups layer changes (applied at once here).
using System;

namespace CoreAnimation
{
	public static class CATransaction
	{
		[ThreadStatic] private static int _depth;

		public static Action CompletionBlock { get; set; }

		public static void Begin() => _depth++;

		/// <summary>Ends the transaction; the outermost commit runs the completion block, as the changes are already applied.</summary>
		public static void Commit()
		{
			if (_depth > 0)
				_depth--;
			if (_depth == 0)
			{
				var completion = CompletionBlock;
				CompletionBlock = null;
				completion?.Invoke();
			}
		}

		public static void Flush() { }
	}
}
