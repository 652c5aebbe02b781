// Stand-in for AppKit (macOS host, not available here): an alert with no one to answer it headless: running it logs the message and answers with the first (default) button, as pressing Return would.
using System;
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
	public class NSAlert : NSObject
	{
		public const nint FirstButtonReturn = 1000;
		private readonly List<NSButton> _buttons = new List<NSButton>();

		public NSAlert() { }

		/// <summary>An alert with up to three buttons (null or empty titles are left out) and a formatted informative text.</summary>
		public static NSAlert WithMessage(string message, string defaultButton, string alternateButton, string otherButton, string full)
		{
			var alert = new NSAlert { MessageText = message ?? string.Empty, InformativeText = full ?? string.Empty };
			foreach (var title in new[] { defaultButton, alternateButton, otherButton })
				if (!string.IsNullOrEmpty(title))
					alert.AddButton(title);
			return alert;
		}

		public virtual string MessageText { get; set; } = string.Empty;
		public virtual string InformativeText { get; set; } = string.Empty;
		public virtual NSAlertStyle AlertStyle { get; set; }
		public virtual NSImage Icon { get; set; }
		public virtual NSButton[] Buttons => _buttons.ToArray();

		public virtual NSButton AddButton(string title)
		{
			var button = new NSButton { Title = title };
			_buttons.Add(button);
			return button;
		}

		/// <summary>Logs the alert and answers with the first button (1000), or 1000 when it has none (AppKit adds an OK button).</summary>
		public virtual nint RunModal()
		{
			Console.WriteLine($"[NSAlert {AlertStyle}] {MessageText}: {InformativeText}");
			return FirstButtonReturn;
		}

		public virtual nint RunSheetModal(NSWindow window) => RunModal();
	}
}
