// Stand-in for AppKit (macOS host, not available here): animation groups; changes are applied at once (nothing animates) and completion handlers run at the end of the group.
using System;
using System.Collections.Generic;
using CoreAnimation;
using Foundation;

namespace AppKit
{
	public class NSAnimationContext : NSObject
	{
		[ThreadStatic]
		private static Stack<NSAnimationContext> _groups;

		private static Stack<NSAnimationContext> Groups => _groups ?? (_groups = new Stack<NSAnimationContext>());

		public virtual double Duration { get; set; } = 0.25;
		public virtual CAMediaTimingFunction TimingFunction { get; set; }
		public virtual Action CompletionHandler { get; set; }

		/// <summary>The innermost open group of this thread (a fresh context when none is open).</summary>
		public static NSAnimationContext CurrentContext => Groups.Count > 0 ? Groups.Peek() : new NSAnimationContext();

		public static void BeginGrouping() { Groups.Push(new NSAnimationContext()); }

		public static void EndGrouping()
		{
			if (Groups.Count > 0)
				Groups.Pop().CompletionHandler?.Invoke();
		}

		public static void RunAnimation(Action<NSAnimationContext> changes) { RunAnimation(changes, null); }

		public static void RunAnimation(Action<NSAnimationContext> changes, Action completionHandler)
		{
			BeginGrouping();
			var context = Groups.Peek();
			try {
				changes?.Invoke(context);
			} finally {
				Groups.Pop();
			}
			context.CompletionHandler?.Invoke();
			completionHandler?.Invoke();
		}
	}
}
