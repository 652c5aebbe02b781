using System.Linq;
using AppKit;

namespace Wellevia.ClientApp.Mac.Helpers
{
	public static class ConstraintsExtension
	{
		public static void SetConstrainsts(this NSView subview, NSView bindTo, NSView superview, int height, bool toBottom = false)
		{
			// Re-parenting first drops the old constraints, so the new anchors start from a clean
			// state.
			subview.RemoveFromSuperview();
			superview.AddSubview(subview);
			subview.TranslatesAutoresizingMaskIntoConstraints = false;
			subview.Hidden = false;

			// The width is fixed at the size bindTo has now and will not follow later resizes.
			subview.WidthAnchor.ConstraintEqualToConstant(bindTo.Frame.Size.Width).Active = true;
			subview.LeftAnchor.ConstraintEqualToAnchor(superview.LeftAnchor).Active = true;

			subview.TopAnchor.ConstraintEqualToAnchor(bindTo.BottomAnchor).Active = true;
			subview.SetHeight(height);

			if (toBottom) {
				subview.BottomAnchor.ConstraintEqualToAnchor(superview.BottomAnchor).Active = true;
			}
		}

		public static void SetHeight(this NSView subview, int height)
		{
			// Sets every vertical constraint whose constant is positive, not only the height
			// constraint; zero or negative ones are left alone.
			subview.GetConstraintsAffectingLayout(NSLayoutConstraintOrientation.Vertical)
				   .ToList().Where(constraint => constraint.Constant > 0).ToList()
				   .ForEach(constraint => constraint.Constant = height);
		}

		/// <summary>
		/// Pins the view's top to the superview's top, offset by the constant; the constraint is
		/// added to the superview and returned so that it can be removed again.
		/// </summary>
		public static NSLayoutConstraint AlignToSuperViewTop(this NSView view, NSView superview, System.nfloat constant)
		{
			var constraint = NSLayoutConstraint.Create(view, NSLayoutAttribute.Top, NSLayoutRelation.Equal, superview, NSLayoutAttribute.Top, 1, constant);
			superview.AddConstraint(constraint);
			return constraint;
		}

		/// <summary>
		/// Puts the other view's top the constant below this view's bottom; the constraint is added
		/// to their common superview.
		/// </summary>
		public static NSLayoutConstraint BottomAlignWithTopTo(this NSView view, NSView other, System.nfloat constant)
		{
			var constraint = NSLayoutConstraint.Create(other, NSLayoutAttribute.Top, NSLayoutRelation.Equal, view, NSLayoutAttribute.Bottom, 1, constant);
			(view.Superview ?? view).AddConstraint(constraint);
			return constraint;
		}

		/// <summary>
		/// Ties the view's trailing edge to the superview's leading edge, offset by the constant.
		/// </summary>
		public static NSLayoutConstraint AlignTrailingToSuperViewLeading(this NSView view, NSView superview, System.nfloat constant)
		{
			var constraint = NSLayoutConstraint.Create(view, NSLayoutAttribute.Trailing, NSLayoutRelation.Equal, superview, NSLayoutAttribute.Leading, 1, constant);
			superview.AddConstraint(constraint);
			return constraint;
		}
	}
}
