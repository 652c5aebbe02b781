// Stand-in for AppKit (macOS host, not available here): NSViewController; loading its view fills the [Outlet] properties (no nibs exist) and calls ViewDidLoad.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSViewController : NSResponder
	{
		private readonly List<NSViewController> _children = new List<NSViewController>();
		private NSView _view;
		private bool _loading;

		public NSViewController() { }
		public NSViewController(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSViewController(NSCoder coder) : this() { }
		protected NSViewController(NSObjectFlag t) : base(t) { }
		public NSViewController(string nibNameOrNull, NSBundle nibBundleOrNull) : this()
		{
			NibName = nibNameOrNull;
			NibBundle = nibBundleOrNull;
		}

		public virtual string NibName { get; }
		public virtual NSBundle NibBundle { get; }
		public virtual string Title { get; set; }
		public bool IsViewLoaded => _view != null;

		/// <summary>The view; read for the first time it is loaded (LoadView, then the outlets, then ViewDidLoad).</summary>
		public virtual NSView View {
			get {
				if (_view == null && !_loading)
					LoadViewIfNeeded();
				return _view;
			}
			set {
				_view = value;
				if (value != null)
					value.NextResponder = this;
			}
		}

		public virtual void LoadViewIfNeeded()
		{
			if (_view != null || _loading)
				return;
			_loading = true;
			var fromNib = false;
			try {
				LoadView();
				if (_view == null)
					View = new NSView();
				fromNib = NibOutletLoader.FillOutlets(this, _view);
			} finally {
				_loading = false;
			}
			if (fromNib)
				AwakeFromNib();
			ViewDidLoad();
		}

		/// <summary>No nib exists: the view is a plain NSView (a subclass may set View itself).</summary>
		public virtual void LoadView()
		{
			if (_view == null)
				View = new NSView();
		}

		public virtual void ViewDidLoad() { }
		public virtual void ViewWillAppear() { }
		/// <summary>The child controllers (their views in this one's) appear and disappear with it.</summary>
		public virtual void ViewDidAppear() { foreach (var child in _children.ToArray()) child.ViewDidAppear(); }
		public virtual void ViewWillDisappear() { }
		public virtual void ViewDidDisappear() { foreach (var child in _children.ToArray()) child.ViewDidDisappear(); }
		public virtual void ViewWillLayout() { }
		public virtual void ViewDidLayout() { }

		public NSViewController ParentViewController { get; private set; }

		public NSViewController[] ChildViewControllers => _children.ToArray();

		public virtual void AddChildViewController(NSViewController childViewController) { InsertChildViewController(childViewController, _children.Count); }

		public virtual void InsertChildViewController(NSViewController childViewController, nint index)
		{
			if (childViewController == null)
				return;
			childViewController.RemoveFromParentViewController();
			_children.Insert(Math.Min((int)index, _children.Count), childViewController);
			childViewController.ParentViewController = this;
		}

		public virtual void RemoveFromParentViewController()
		{
			var parent = ParentViewController;
			if (parent == null)
				return;
			parent._children.Remove(this);
			ParentViewController = null;
		}

		public NSViewController PresentingViewController { get; private set; }
		private readonly List<NSViewController> _presented = new List<NSViewController>();

		/// <summary>Presenting shows the controller's view at once (no window server here): it appears, and disappears on dismiss.</summary>
		private void Present(NSViewController viewController)
		{
			viewController.PresentingViewController = this;
			_presented.Add(viewController);
			viewController.LoadViewIfNeeded();
			viewController.ViewWillAppear();
			viewController.ViewDidAppear();
		}

		public virtual void PresentViewControllerAsModalWindow(NSViewController viewController) { Present(viewController); }

		public virtual void DismissViewController(NSViewController viewController)
		{
			if (viewController == null || !_presented.Remove(viewController))
				return;
			viewController.ViewWillDisappear();
			viewController.ViewDidDisappear();
			viewController.PresentingViewController = null;
		}
	}
}
