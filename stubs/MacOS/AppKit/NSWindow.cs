// Stand-in for AppKit (macOS host, not available here): NSWindow keeps its frame, content view and state; ordering in and out only records visibility (nothing is drawn).
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Flags]
	public enum NSWindowStyle : ulong
	{
		Borderless = 0, Titled = 1, Closable = 2, Miniaturizable = 4, Resizable = 8, Utility = 16, FullSizeContentView = 1 << 15
	}

	public enum NSBackingStore : ulong { Buffered = 2 }

	public enum NSWindowLevel : long { Normal = 0, Floating = 3, PopUpMenu = 101 }

	public enum NSWindowSharingType : ulong { None = 0, ReadOnly = 1, ReadWrite = 2 }

	public class NSWindow : NSResponder
	{
		public static readonly NSString DidResizeNotification = new NSString("NSWindowDidResizeNotification");
		public static readonly NSString WillCloseNotification = new NSString("NSWindowWillCloseNotification");
		public static readonly NSString DidBecomeKeyNotification = new NSString("NSWindowDidBecomeKeyNotification");

		private NSView _contentView;
		private NSViewController _contentViewController;
		private CGRect _frame;
		private readonly List<NSWindow> _childWindows = new List<NSWindow>();

		public NSWindow() { ContentView = new NSView(); NSApplication.SharedApplication.AddWindow(this); }
		public NSWindow(IntPtr handle) : base(handle) { ContentView = new NSView(); NSApplication.SharedApplication.AddWindow(this); }
		[Export("initWithCoder:")]
		public NSWindow(NSCoder coder) : this() { }
		protected NSWindow(NSObjectFlag t) : base(t) { ContentView = new NSView(); NSApplication.SharedApplication.AddWindow(this); }
		/// <summary>
		/// The content rectangle becomes the whole frame, with no title-bar height added as AppKit
		/// does for titled windows; bufferingType and deferCreation are ignored.
		/// </summary>
		public NSWindow(CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation) : this()
		{
			_frame = contentRect;
			StyleMask = aStyle;
			_contentView.Frame = new CGRect(0, 0, contentRect.Width, contentRect.Height);
		}

		public event EventHandler WillClose;
		public event EventHandler DidResize;
		public event EventHandler DidMiniaturize;
		public event EventHandler DidDeminiaturize;
		public event EventHandler DidBecomeKey;
		public event EventHandler DidResignKey;
		public event EventHandler DidBecomeMain;
		public event EventHandler DidResignMain;

		public virtual NSWindowDelegate Delegate { get; set; }
		public virtual NSWindowController WindowController { get; set; }
		public virtual string Title { get; set; } = string.Empty;
		public virtual NSWindowStyle StyleMask { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual NSAppearance Appearance { get; set; }
		public virtual NSWindowLevel Level { get; set; }
		public virtual NSWindowSharingType SharingType { get; set; } = NSWindowSharingType.ReadOnly;
		public virtual bool AcceptsMouseMovedEvents { get; set; }
		public virtual bool MovableByWindowBackground { get; set; }
		public bool IsMovableByWindowBackground { get => MovableByWindowBackground; set => MovableByWindowBackground = value; }
		public virtual bool HasShadow { get; set; } = true;
		public virtual CGSize MinSize { get; set; }
		public virtual CGSize MaxSize { get; set; }
		public virtual NSToolbar Toolbar { get; set; }
		public virtual NSButtonCell DefaultButtonCell { get; set; }
		public virtual void SetDefaultButtonCell(NSButtonCell defaultButtonCell) { DefaultButtonCell = defaultButtonCell; }
		/// <summary>The default button given by its handle: a button cell, a button's cell, or a cell standing for any other view (so Return clicks that view).</summary>
		public virtual void SetDefaultButtonCell(nint handle)
		{
			var target = NSObject.GetNSObject(handle);
			DefaultButtonCell = target as NSButtonCell ?? (target as NSButton)?.Cell as NSButtonCell ?? new NSButtonCell { ControlView = target as NSView };
		}
		/// <summary>
		/// Always the main screen in this stub; AppKit gives the screen holding most of the window.
		/// </summary>
		public virtual NSScreen Screen => NSScreen.MainScreen;
		public virtual nfloat BackingScaleFactor => Screen?.BackingScaleFactor ?? 1;

		public virtual NSView ContentView {
			get => _contentView;
			set {
				if (_contentView != null) {
					_contentView.ViewWillMoveToWindow(null);
					_contentView._window = null;
					_contentView.ViewDidMoveToWindow();
				}
				_contentView = value;
				if (value != null) {
					value.Frame = new CGRect(0, 0, _frame.Width, _frame.Height);
					value.ViewWillMoveToWindow(this);
					value._window = this;
					value.NextResponder = (NSResponder)_contentViewController ?? this;
					value.ViewDidMoveToWindow();
				}
			}
		}

		/// <summary>Setting a controller loads its view and makes it the content view.</summary>
		public virtual NSViewController ContentViewController {
			get => _contentViewController;
			set {
				_contentViewController = value;
				if (value != null) {
					value.NextResponder = this;
					ContentView = value.View;
				}
			}
		}

		public virtual CGRect Frame => _frame;
		public virtual void SetFrame(CGRect frameRect, bool display) { SetFrame(frameRect, display, false); }
		public virtual void SetFrame(CGRect frameRect, bool display, bool animate)
		{
			var resized = frameRect.Width != _frame.Width || frameRect.Height != _frame.Height;
			_frame = frameRect;
			if (_contentView != null)
				_contentView.Frame = new CGRect(0, 0, frameRect.Width, frameRect.Height);
			if (resized) {
				DidResize?.Invoke(this, EventArgs.Empty);
				NSNotificationCenter.DefaultCenter.PostNotificationName(DidResizeNotification, this);
			}
		}
		/// <summary>
		/// Center leaves the frame as it is; AppKit moves the window to the middle of its screen.
		/// </summary>
		public virtual void Center() { }

		public virtual bool IsVisible { get; private set; }
		public virtual bool IsMiniaturized { get; private set; }
		public virtual bool IsMainWindow => NSApplication.SharedApplication.MainWindow == this;
		public virtual bool CanBecomeKeyWindow => true;
		public virtual bool CanBecomeMainWindow => true;

		public virtual void MakeKeyAndOrderFront(NSObject sender)
		{
			OrderFront(sender);
			MakeKeyWindow();
			MakeMainWindow();
		}
		public virtual void OrderFront(NSObject sender) { IsVisible = true; NSApplication.SharedApplication.AddWindow(this); }
		public virtual void OrderOut(NSObject sender)
		{
			IsVisible = false;
			var app = NSApplication.SharedApplication;
			if (app.KeyWindow == this) { app.KeyWindow = null; DidResignKey?.Invoke(this, EventArgs.Empty); }
			if (app.MainWindow == this) { app.MainWindow = null; DidResignMain?.Invoke(this, EventArgs.Empty); Array.Find(app.Windows, w => w != this && w.IsVisible)?.MakeMainWindow(); }
		}
		public virtual void MakeKeyWindow()
		{
			var app = NSApplication.SharedApplication;
			if (app.KeyWindow == this || !CanBecomeKeyWindow)
				return;
			// The window that was key before raises no DidResignKey here, while AppKit resigns it;
			// MakeMainWindow does the same with DidResignMain.
			app.KeyWindow = this;
			DidBecomeKey?.Invoke(this, EventArgs.Empty);
			NSNotificationCenter.DefaultCenter.PostNotificationName(DidBecomeKeyNotification, this);
		}
		public virtual void MakeMainWindow()
		{
			var app = NSApplication.SharedApplication;
			if (app.MainWindow == this || !CanBecomeMainWindow)
				return;
			app.MainWindow = this;
			DidBecomeMain?.Invoke(this, EventArgs.Empty);
		}

		public virtual void Deminiaturize(NSObject sender) { IsMiniaturized = false; DidDeminiaturize?.Invoke(this, EventArgs.Empty); }

		public virtual void PerformClose(NSObject sender)
		{
			// The style mask is not checked here; AppKit beeps and keeps open a window that has no
			// close button.
			if (Delegate == null || Delegate.WindowShouldClose(this))
				Close();
		}

		public virtual void Close()
		{
			WillClose?.Invoke(this, EventArgs.Empty);
			Delegate?.WillClose(NSNotification.FromName(WillCloseNotification, this));
			NSNotificationCenter.DefaultCenter.PostNotificationName(WillCloseNotification, this);
			ParentWindow?.RemoveChildWindow(this);
			OrderOut(this);
			NSApplication.SharedApplication.RemoveWindow(this);
		}

		public NSResponder FirstResponder { get; private set; }
		public virtual bool MakeFirstResponder(NSResponder aResponder)
		{
			if (FirstResponder == aResponder)
				return true;
			if (FirstResponder != null && !FirstResponder.ResignFirstResponder())
				return false;
			// On refusal, and when null is passed, FirstResponder becomes null here; AppKit makes
			// the window itself first responder instead.
			if (aResponder != null && !aResponder.BecomeFirstResponder()) {
				FirstResponder = null;
				return false;
			}
			FirstResponder = aResponder;
			return true;
		}

		public NSWindow ParentWindow { get; private set; }
		public virtual void RemoveChildWindow(NSWindow childWin)
		{
			if (_childWindows.Remove(childWin))
				childWin.ParentWindow = null;
		}
	}
}
