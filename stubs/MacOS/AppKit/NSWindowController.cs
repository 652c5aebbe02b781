// Stand-in for AppKit (macOS host, not available here): NSWindowController; no nibs exist, so loading the window creates the NSWindow subclass the nib is named after (else a plain NSWindow) and fills the [Outlet] properties.
using System;
using System.Linq;
using Foundation;

namespace AppKit
{
	public class NSWindowController : NSResponder
	{
		private NSWindow _window;
		private bool _loading;

		public NSWindowController() { }
		public NSWindowController(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSWindowController(NSCoder coder) : this() { }
		protected NSWindowController(NSObjectFlag t) : base(t) { }
		public NSWindowController(NSWindow window) : this() { Window = window; }
		public NSWindowController(string windowNibName) : this() { WindowNibName = windowNibName; }
		public NSWindowController(string windowNibName, NSObject owner) : this(windowNibName) { Owner = owner; }

		public virtual string WindowNibName { get; }
		public virtual NSObject Owner { get; }

		public virtual NSWindow Window {
			get {
				if (_window == null && !_loading)
					LoadWindowIfNeeded();
				return _window;
			}
			set {
				_window = value;
				if (value != null)
					value.WindowController = this;
			}
		}

		public virtual NSViewController ContentViewController {
			get => Window?.ContentViewController;
			set => Window.ContentViewController = value;
		}

		private void LoadWindowIfNeeded()
		{
			_loading = true;
			try {
				WindowWillLoad();
				LoadWindow();
				if (_window == null)
					Window = new NSWindow();
				NibOutletLoader.FillOutlets(_window, _window.ContentView);
				NibOutletLoader.FillOutlets(this, _window.ContentView);
			} finally {
				_loading = false;
			}
			_window.AwakeFromNib();
			AwakeFromNib();
			WindowDidLoad();
		}

		/// <summary>Creates the window the nib is named after: the NSWindow subclass of that name (the controller's name without "Controller" when no nib name is given).</summary>
		public virtual void LoadWindow()
		{
			if (_window != null)
				return;
			var name = WindowNibName ?? (GetType().Name.EndsWith("Controller") ? GetType().Name.Substring(0, GetType().Name.Length - "Controller".Length) : null);
			var assemblies = new[] { GetType().Assembly, System.Reflection.Assembly.GetEntryAssembly() }.Concat(AppDomain.CurrentDomain.GetAssemblies()).Where(a => a != null).Distinct();
			var type = name == null ? null : assemblies.SelectMany(NibOutletLoader.LoadableTypes)
				.FirstOrDefault(t => t.Name == name && typeof(NSWindow).IsAssignableFrom(t) && !t.IsAbstract);
			Window = (type == null ? null : NibOutletLoader.Create(type) as NSWindow) ?? new NSWindow();
		}

		public virtual void WindowWillLoad() { }
		public virtual void WindowDidLoad() { }

		public virtual void ShowWindow(NSObject sender) { Window.MakeKeyAndOrderFront(sender); }
		public virtual void Close() { _window?.Close(); }
	}
}
