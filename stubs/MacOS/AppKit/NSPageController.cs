// Stand-in for AppKit (macOS host, not available here): NSPageController shows one of its arranged objects at a time through the view controller its delegate gives (no transition is animated).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSPageController : NSViewController
	{
		private NSObject[] _arrangedObjects = new NSObject[0];
		private nint _selectedIndex;
		private readonly Dictionary<string, NSViewController> _controllers = new Dictionary<string, NSViewController>();

		public NSPageController() { }
		public NSPageController(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSPageController(NSCoder coder) : base(coder) { }
		protected NSPageController(NSObjectFlag t) : base(t) { }
		public NSPageController(string nibNameOrNull, NSBundle nibBundleOrNull) : base(nibNameOrNull, nibBundleOrNull) { }

		public virtual INSPageControllerDelegate Delegate { get; set; }
		public virtual NSViewController SelectedViewController { get; private set; }

		public virtual NSObject[] ArrangedObjects {
			get => _arrangedObjects;
			set {
				_arrangedObjects = value ?? new NSObject[0];
				_selectedIndex = _arrangedObjects.Length == 0 ? 0 : Math.Min((int)_selectedIndex, _arrangedObjects.Length - 1);
				ShowSelected();
			}
		}

		public virtual nint SelectedIndex {
			get => _selectedIndex;
			set {
				if (_arrangedObjects.Length == 0 || value < 0 || value >= _arrangedObjects.Length)
					return;
				_selectedIndex = value;
				ShowSelected();
			}
		}

		public virtual void NavigateForward(NSObject sender = null) { Transition(_selectedIndex + 1); }
		public virtual void NavigateBack(NSObject sender = null) { Transition(_selectedIndex - 1); }

		private void Transition(nint index)
		{
			if (index < 0 || index >= _arrangedObjects.Length)
				return;
			CallDelegate("WillStartLiveTransition", this);
			SelectedIndex = index;
			CallDelegate("DidEndLiveTransition", this);
		}

		/// <summary>Asks the delegate for the selected object's view controller, lets it prepare it, shows its view and reports the transition.</summary>
		private void ShowSelected()
		{
			if (_arrangedObjects.Length == 0)
				return;
			var target = _arrangedObjects[_selectedIndex];
			var identifier = CallDelegate("GetIdentifier", this, target) as string ?? string.Empty;
			if (!_controllers.TryGetValue(identifier, out var controller)) {
				controller = CallDelegate("GetViewController", this, identifier) as NSViewController ?? new NSViewController();
				_controllers[identifier] = controller;
			}
			CallDelegate("PrepareViewController", this, controller, target);
			SelectedViewController?.View?.RemoveFromSuperview();
			SelectedViewController = controller;
			var view = controller.View;
			view.Frame = new CGRect(0, 0, View.Frame.Width, View.Frame.Height);
			View.AddSubview(view);
			CallDelegate("DidTransition", this, target);
		}

		private object CallDelegate(string name, params object[] args)
		{
			if (Delegate == null)
				return null;
			// Delegate methods are found here by C# name and argument count, so a delegate method
			// with another name or signature is never called; AppKit calls them by their
			// Objective-C selectors.
			var method = Delegate.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
			return method?.Invoke(Delegate, args);
		}
	}
}
