// Stand-in for AppKit (macOS host, not available here): a file panel with no one to choose headless: it keeps its settings and is cancelled (no URL), unless a test chose a file for it.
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

		/// <summary>
		/// The file the user picks the next time a panel runs, only as a test's own call sets it;
		/// taken by that panel.
		/// </summary>
		public static NSUrl NextChoice { get; set; }

		/// <summary>Nobody can pick a file here: the panel answers Cancel, unless a test chose a file for it.</summary>
		public virtual nint RunModal()
		{
			var choice = NextChoice;
			NextChoice = null;
			if (choice != null)
			{
				Url = choice;
				return OK;
			}
			Console.WriteLine($"[{GetType().Name}] {Message} (cancelled: no user)");
			return Cancel;
		}

		public virtual void Begin(Action<nint> resultCallback) { resultCallback?.Invoke(RunModal()); }
	}
}
