// Stand-in for AppKit (macOS host, not available here): NSStackView keeps its arranged views in order (as subviews); no layout is computed.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public enum NSStackViewGravity : long { Top = 1, Leading = 1, Center = 2, Bottom = 3, Trailing = 3 }

	public class NSStackView : NSView
	{
		private readonly List<NSView> _arranged = new List<NSView>();

		public NSStackView() { }
		public NSStackView(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSStackView(NSCoder coder) : base(coder) { }
		public NSStackView(CGRect frameRect) : base(frameRect) { }
		protected NSStackView(NSObjectFlag t) : base(t) { }

		public virtual NSUserInterfaceLayoutOrientation Orientation { get; set; }
		public virtual nfloat Spacing { get; set; } = 8;
		public virtual NSLayoutAttribute Alignment { get; set; } = NSLayoutAttribute.CenterY;

		public virtual NSView[] ArrangedSubviews => _arranged.ToArray();
		public virtual NSView[] Views => _arranged.ToArray();

		public virtual void AddArrangedSubview(NSView view) { InsertArrangedSubview(view, _arranged.Count); }

		public virtual void InsertArrangedSubview(NSView view, nint index)
		{
			if (view == null)
				return;
			_arranged.Remove(view);
			// An index past the end is clamped to the end in this stub, unlike AppKit, which
			// throws for an out-of-bounds index.
			_arranged.Insert(Math.Min((int)index, _arranged.Count), view);
			if (view.Superview != this)
				AddSubview(view);
		}

		/// <summary>Takes the view out of the arranged views; it stays a subview, as in AppKit.</summary>
		public virtual void RemoveArrangedSubview(NSView view) { _arranged.Remove(view); }

		public virtual void AddView(NSView view, NSStackViewGravity gravity)
		{
			if (view == null)
				return;
			var index = gravity == NSStackViewGravity.Leading ? _arranged.Count(v => _gravities.TryGetValue(v, out var g) && g == NSStackViewGravity.Leading)
				: gravity == NSStackViewGravity.Center ? _arranged.Count(v => _gravities.TryGetValue(v, out var g) && g != NSStackViewGravity.Trailing)
				: _arranged.Count;
			_gravities[view] = gravity;
			InsertArrangedSubview(view, index);
		}
		private readonly Dictionary<NSView, NSStackViewGravity> _gravities = new Dictionary<NSView, NSStackViewGravity>();

		/// <summary>Removes the view from the stack and from the view tree.</summary>
		public virtual void RemoveView(NSView view)
		{
			_arranged.Remove(view);
			_gravities.Remove(view);
			if (view?.Superview == this)
				view.RemoveFromSuperview();
		}

		public override void WillRemoveSubview(NSView subview)
		{
			_arranged.Remove(subview);
			_gravities.Remove(subview);
			base.WillRemoveSubview(subview);
		}
	}
}
