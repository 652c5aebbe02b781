// Stand-in for AppKit (macOS host, not available here): NSView keeps its frame, bounds, subviews, constraints, tracking areas and gesture recognizers; drawing and layout do nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreAnimation;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public enum NSWindowOrderingMode : long { Below = -1, Above = 1 }

	public class NSView : NSResponder
	{
		public static readonly NSString FrameChangedNotification = new NSString("NSViewFrameDidChangeNotification");
		public static readonly NSString BoundsChangedNotification = new NSString("NSViewBoundsDidChangeNotification");

		private readonly List<NSView> _subviews = new List<NSView>();
		private readonly List<NSLayoutConstraint> _constraints = new List<NSLayoutConstraint>();
		private readonly List<NSTrackingArea> _trackingAreas = new List<NSTrackingArea>();
		private readonly List<NSGestureRecognizer> _gestureRecognizers = new List<NSGestureRecognizer>();
		private CGRect _frame;
		private CGRect _bounds;
		private CALayer _layer;
		private NSColor _layerBackgroundColor;
		private bool _wantsLayer;

		public NSView() { }
		public NSView(IntPtr handle) : base(handle) { }
		/// <summary>
		/// The coder is ignored, so the view starts with an empty frame and no subviews; AppKit
		/// decodes them from the archive.
		/// </summary>
		[Export("initWithCoder:")]
		public NSView(NSCoder coder) : this() { }
		protected NSView(NSObjectFlag t) : base(t) { }
		public NSView(CGRect frameRect) : this() { _frame = frameRect; _bounds = new CGRect(0, 0, frameRect.Width, frameRect.Height); }

		public virtual CGRect Frame {
			get => _frame;
			set {
				_frame = value;
				_bounds = new CGRect(_bounds.X, _bounds.Y, value.Width, value.Height);
				if (_layer != null)
					_layer.Frame = new CGRect(0, 0, value.Width, value.Height);
				if (PostsFrameChangedNotifications)
					NSNotificationCenter.DefaultCenter.PostNotificationName(FrameChangedNotification, this);
			}
		}

		public virtual CGRect Bounds {
			get => _bounds;
			set {
				_bounds = value;
				if (PostsBoundsChangedNotifications)
					NSNotificationCenter.DefaultCenter.PostNotificationName(BoundsChangedNotification, this);
			}
		}

		public virtual void SetFrameSize(CGSize newSize) { Frame = new CGRect(_frame.X, _frame.Y, newSize.Width, newSize.Height); }
		public virtual void SetBoundsOrigin(CGPoint newOrigin) { Bounds = new CGRect(newOrigin.X, newOrigin.Y, _bounds.Width, _bounds.Height); }

		public virtual NSView[] Subviews {
			get => _subviews.ToArray();
			set {
				foreach (var view in _subviews.ToArray())
					view.RemoveFromSuperview();
				foreach (var view in value ?? new NSView[0])
					AddSubview(view);
			}
		}
		public NSView Superview { get; private set; }
		public NSWindow Window => _window ?? Superview?.Window;
		internal NSWindow _window;

		public virtual void AddSubview(NSView aView) { AddSubview(aView, NSWindowOrderingMode.Above, null); }

		public virtual void AddSubview(NSView aView, NSWindowOrderingMode place, NSView otherView)
		{
			if (aView == null)
				return;
			if (aView.Superview != null)
				aView.RemoveFromSuperview();
			var window = Window;
			aView.ViewWillMoveToSuperview(this);
			if (aView.Window != window)
				aView.ViewWillMoveToWindow(window);
			var index = otherView == null ? -1 : _subviews.IndexOf(otherView);
			if (index < 0)
				index = place == NSWindowOrderingMode.Below ? 0 : _subviews.Count;
			else if (place != NSWindowOrderingMode.Below)
				index++;
			_subviews.Insert(index, aView);
			aView.Superview = this;
			aView.NextResponder = this;
			aView.ViewDidMoveToSuperview();
			if (window != null)
				aView.ViewDidMoveToWindow();
			DidAddSubview(aView);
		}

		public virtual void RemoveFromSuperview()
		{
			var parent = Superview;
			if (parent == null)
				return;
			var hadWindow = Window != null;
			parent.WillRemoveSubview(this);
			ViewWillMoveToSuperview(null);
			if (hadWindow)
				ViewWillMoveToWindow(null);
			parent._subviews.Remove(this);
			// Only the parent's constraints naming this view are dropped; AppKit also removes
			// those on higher ancestors and those naming views inside this subtree.
			parent._constraints.RemoveAll(c => c.FirstItem == this || c.SecondItem == this);
			Superview = null;
			if (NextResponder == parent)
				NextResponder = null;
			ViewDidMoveToSuperview();
			if (hadWindow)
				ViewDidMoveToWindow();
		}

		public virtual bool IsDescendantOf(NSView aView)
		{
			for (var view = this; view != null; view = view.Superview)
				if (view == aView)
					return true;
			return false;
		}

		public virtual void DidAddSubview(NSView subview) { }
		public virtual void WillRemoveSubview(NSView subview) { }
		public virtual void ViewWillMoveToSuperview(NSView newSuperview) { }
		public virtual void ViewDidMoveToSuperview() { }
		/// <summary>
		/// The base methods pass the call on to the subviews, so an override that skips base leaves
		/// them unnotified; AppKit notifies every view in the subtree itself.
		/// </summary>
		public virtual void ViewWillMoveToWindow(NSWindow newWindow) { foreach (var view in _subviews.ToArray()) view.ViewWillMoveToWindow(newWindow); }
		public virtual void ViewDidMoveToWindow() { foreach (var view in _subviews.ToArray()) view.ViewDidMoveToWindow(); }
		public virtual void ViewWillDraw() { }
		public virtual void ViewDidEndLiveResize() { }

		public virtual bool Hidden { get; set; }
		public virtual nfloat AlphaValue { get; set; } = 1;
		public virtual nint Tag { get; set; }
		public virtual string Identifier { get; set; }
		public virtual string ToolTip { get; set; }
		public virtual bool IsFlipped => false;
		public virtual NSAppearance Appearance { get; set; }
		public virtual bool PostsFrameChangedNotifications { get; set; } = true;
		public virtual bool PostsBoundsChangedNotifications { get; set; } = true;
		public virtual NSMenu Menu { get; set; }
		public virtual bool CanDrawSubviewsIntoLayer { get; set; }
		public virtual NSShadow Shadow { get; set; }
		public virtual string AccessibilityIdentifier { get; set; }
		public virtual string AccessibilityLabel { get; set; }
		public virtual NSFocusRingType FocusRingType { get; set; }
		public virtual CoreImage.CIFilter CIContentFilter { get; set; }
		public virtual string[] RegisteredDraggedTypes { get; private set; } = new string[0];
		public virtual void RegisterForDraggedTypes(string[] newTypes) { RegisteredDraggedTypes = newTypes ?? new string[0]; }
		public virtual NSEdgeInsets AlignmentRectInsets { get; set; }

		public virtual bool WantsLayer {
			get => _wantsLayer;
			set {
				_wantsLayer = value;
				if (value && _layer == null)
					_layer = new CALayer { Frame = new CGRect(0, 0, _frame.Width, _frame.Height) };
			}
		}
		/// <summary>Views are layer-backed on the macOS versions the app runs on, so every view has its layer.</summary>
		public virtual CALayer Layer { get => _layer ??= new CALayer { Frame = new CGRect(0, 0, _frame.Width, _frame.Height) }; set => _layer = value; }
		/// <summary>The colour of the view's layer (the view gets a layer when it is set).</summary>
		public virtual NSColor LayerBackgroundColor {
			get => _layerBackgroundColor;
			set {
				_layerBackgroundColor = value;
				WantsLayer = true;
				Layer.BackgroundColor = value?.CGColor;
			}
		}

		public virtual bool NeedsDisplay { get; set; }
		public virtual bool NeedsLayout { get; set; }
		public virtual bool NeedsUpdateConstraints { get; set; }
		public virtual void SetNeedsDisplayInRect(CGRect invalidRect) { NeedsDisplay = true; }
		/// <summary>
		/// Display only clears NeedsDisplay; AppKit also draws the view through DrawRect.
		/// </summary>
		public virtual void Display() { NeedsDisplay = false; }
		public virtual void DrawRect(CGRect dirtyRect) { }
		public virtual NSBitmapImageRep BitmapImageRepForCachingDisplayInRect(CGRect rect) => new NSBitmapImageRep { Size = rect.Size };
		/// <summary>
		/// Empty in this stub, so the bitmap stays blank; AppKit draws the view into it.
		/// </summary>
		public virtual void CacheDisplay(CGRect rect, NSBitmapImageRep bitmapImageRep) { }
		public virtual void LockFocus() { }
		public virtual void UnlockFocus() { }
		/// <summary>
		/// Layout only clears NeedsLayout and moves no subview, while AppKit applies the
		/// constraints to subview frames; LayoutSubtreeIfNeeded calls it on every view whether or
		/// not NeedsLayout is set.
		/// </summary>
		public virtual void Layout() { NeedsLayout = false; }
		public virtual void LayoutSubtreeIfNeeded() { Layout(); foreach (var view in _subviews.ToArray()) view.LayoutSubtreeIfNeeded(); }
		public virtual void UpdateConstraints() { NeedsUpdateConstraints = false; }
		/// <summary>
		/// Only this view is updated, not its subviews as in AppKit.
		/// </summary>
		public virtual void UpdateConstraintsForSubtreeIfNeeded() { UpdateConstraints(); }
		public virtual void ResetCursorRects() { }
		public virtual void AddCursorRect(CGRect aRect, NSCursor cursor) { }

		public virtual bool TranslatesAutoresizingMaskIntoConstraints { get; set; } = true;
		public virtual NSLayoutConstraint[] Constraints => _constraints.ToArray();
		public virtual void AddConstraint(NSLayoutConstraint constraint) { if (constraint != null && !_constraints.Contains(constraint)) _constraints.Add(constraint); }
		public virtual void AddConstraints(NSLayoutConstraint[] constraints) { foreach (var constraint in constraints) AddConstraint(constraint); }
		public virtual void RemoveConstraint(NSLayoutConstraint constraint) { _constraints.Remove(constraint); }
		public virtual void RemoveConstraints(NSLayoutConstraint[] constraints) { foreach (var constraint in constraints) _constraints.Remove(constraint); }
		/// <summary>This view's own constraints and those of its ancestors that involve it, on the given axis.</summary>
		public virtual NSLayoutConstraint[] GetConstraintsAffectingLayout(NSLayoutConstraintOrientation orientation)
		{
			var vertical = orientation == NSLayoutConstraintOrientation.Vertical;
			var result = new List<NSLayoutConstraint>();
			for (var view = this; view != null; view = view.Superview)
				result.AddRange(view._constraints.Where(c => (c.FirstItem == this || c.SecondItem == this) && IsVertical(c.FirstAttribute) == vertical));
			return result.ToArray();
		}
		private static bool IsVertical(NSLayoutAttribute a) => a == NSLayoutAttribute.Top || a == NSLayoutAttribute.Bottom || a == NSLayoutAttribute.Height
			|| a == NSLayoutAttribute.CenterY || a == NSLayoutAttribute.Baseline || a == NSLayoutAttribute.FirstBaseline;
		public virtual CGSize IntrinsicContentSize => new CGSize(-1, -1);
		/// <summary>
		/// FittingSize returns the current frame size; AppKit computes the smallest size that meets
		/// the view's constraints.
		/// </summary>
		public virtual CGSize FittingSize => _frame.Size;

		public NSLayoutXAxisAnchor LeadingAnchor => new NSLayoutXAxisAnchor(this, NSLayoutAttribute.Leading);
		public NSLayoutXAxisAnchor TrailingAnchor => new NSLayoutXAxisAnchor(this, NSLayoutAttribute.Trailing);
		public NSLayoutXAxisAnchor LeftAnchor => new NSLayoutXAxisAnchor(this, NSLayoutAttribute.Left);
		public NSLayoutXAxisAnchor RightAnchor => new NSLayoutXAxisAnchor(this, NSLayoutAttribute.Right);
		public NSLayoutXAxisAnchor CenterXAnchor => new NSLayoutXAxisAnchor(this, NSLayoutAttribute.CenterX);
		public NSLayoutYAxisAnchor TopAnchor => new NSLayoutYAxisAnchor(this, NSLayoutAttribute.Top);
		public NSLayoutYAxisAnchor BottomAnchor => new NSLayoutYAxisAnchor(this, NSLayoutAttribute.Bottom);
		public NSLayoutYAxisAnchor CenterYAnchor => new NSLayoutYAxisAnchor(this, NSLayoutAttribute.CenterY);
		public NSLayoutDimension WidthAnchor => new NSLayoutDimension(this, NSLayoutAttribute.Width);
		public NSLayoutDimension HeightAnchor => new NSLayoutDimension(this, NSLayoutAttribute.Height);

		public virtual void AddTrackingArea(NSTrackingArea trackingArea) { if (trackingArea != null) _trackingAreas.Add(trackingArea); }
		public virtual void RemoveTrackingArea(NSTrackingArea trackingArea) { _trackingAreas.Remove(trackingArea); }
		public virtual void UpdateTrackingAreas() { }

		public virtual NSGestureRecognizer[] GestureRecognizers {
			get => _gestureRecognizers.ToArray();
			set { _gestureRecognizers.Clear(); foreach (var recognizer in value ?? new NSGestureRecognizer[0]) AddGestureRecognizer(recognizer); }
		}
		public virtual void AddGestureRecognizer(NSGestureRecognizer gestureRecognizer)
		{
			if (gestureRecognizer == null || _gestureRecognizers.Contains(gestureRecognizer))
				return;
			_gestureRecognizers.Add(gestureRecognizer);
			gestureRecognizer.View = this;
		}
		public virtual void RemoveGestureRecognizer(NSGestureRecognizer gestureRecognizer)
		{
			if (_gestureRecognizers.Remove(gestureRecognizer))
				gestureRecognizer.View = null;
		}

		public NSScrollView EnclosingScrollView {
			get {
				for (var view = Superview; view != null; view = view.Superview)
					if (view is NSScrollView scrollView)
						return scrollView;
				return null;
			}
		}

		/// <summary>The origin of this view in window coordinates (frames of the ancestors added up).</summary>
		private CGPoint OriginInWindow()
		{
			nfloat x = 0, y = 0;
			for (var view = this; view != null; view = view.Superview) {
				x += view._frame.X - view._bounds.X;
				y += view._frame.Y - view._bounds.Y;
			}
			return new CGPoint(x, y);
		}

		/// <summary>The deepest shown view at the point (in the superview's coordinates): the last subview drawn there, else this view; null outside.</summary>
		public virtual NSView HitTest(CGPoint aPoint)
		{
			if (Hidden || !_frame.Contains(aPoint))
				return null;
			var inside = new CGPoint(aPoint.X - _frame.X + _bounds.X, aPoint.Y - _frame.Y + _bounds.Y);
			return Enumerable.Reverse(_subviews).Select(view => view.HitTest(inside)).FirstOrDefault(view => view != null) ?? this;
		}

		public virtual CGPoint ConvertPointFromView(CGPoint aPoint, NSView aView)
		{
			var from = aView?.OriginInWindow() ?? new CGPoint(0, 0);
			var to = OriginInWindow();
			return new CGPoint(aPoint.X + from.X - to.X, aPoint.Y + from.Y - to.Y);
		}


		public static class Notifications
		{
			public static NSObject ObserveBoundsChanged(NSView objectToObserve, EventHandler<NSNotificationEventArgs> handler)
				=> NSNotificationCenter.DefaultCenter.AddObserver(BoundsChangedNotification, n => handler(n.Object, new NSNotificationEventArgs(n)), objectToObserve);
		}
	}
}
