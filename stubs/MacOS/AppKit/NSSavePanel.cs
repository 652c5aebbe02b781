// Stand-in for AppKit (macOS host, not available here): a file panel with no one to choose headless: it keeps its settings and is always cancelled (no URL).
using System;
using Foundation;

namespace AppKit
{
	public class NSSavePanel : NSWindow
	{
		public const nint Cancel = 0;
		public const nint OK = 1;

		public virtual string[] AllowedFileTypes { get; set; }
		public virtual string Message { get; set; }
		public virtual NSUrl Url { get; protected set; }

		/// <summary>Nobody can pick a file here: the panel answers Cancel.</summary>
		public virtual nint RunModal()
		{
			Console.WriteLine($"[{GetType().Name}] {Message} (cancelled: no user)");
			return Cancel;
		}

		public virtual void Begin(Action<nint> resultCallback) { resultCallback?.Invoke(RunModal()); }
	}
}
