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
	}
}
