/*
 * Sets a view's layer look (background color, corner radius and masked corners, border width and
 * color), and adds child views either pinned to all four edges of a parent or in a batch. Each
 * layer setter goes through ModifyLayer, which makes the view layer-backed first, so the setters
 * can be called in any order and each changes only its own layer property.
 */
namespace Wellevia.ClientApp.Mac.UIKitLikeExtensions
{
    using AppKit;
    using CoreAnimation;
    using Wellevia.ClientApp.Mac.UIKitLikeExtensions.Internal;

    public static class NSViewExtensions
    {
        public static void SetBackgroundColor(this NSView view, NSColor color)
        {
            // The NSColor is converted to a CGColor because the layer takes a Core Graphics color.
            view.ModifyLayer(layer => layer.BackgroundColor = color.CGColor);
        }

        /// <summary>
        /// By default all four corners are rounded; a narrower mask, such as MinXMinYCorner |
        /// MaxXMinYCorner, rounds only those two corners.
        /// </summary>
        public static void SetCornerRadius(this NSView view, float radius, CACornerMask cornerMask = CACornerMask.MinXMinYCorner | CACornerMask.MinXMaxYCorner | CACornerMask.MaxXMinYCorner | CACornerMask.MaxXMaxYCorner)
        {
            view.ModifyLayer(
                layer =>
                {
                    layer.CornerRadius = radius;
                    layer.MaskedCorners = cornerMask;
                });
        }

        public static void SetBorderWidth(this NSView view, float width)
        {
            view.ModifyLayer(layer => layer.BorderWidth = width);
        }

        public static void SetBorderColor(this NSView view, NSColor color)
        {
            view.ModifyLayer(layer => layer.BorderColor = color.CGColor);
        }

        /// <summary>
        /// Adds given view fully stretched (X to X and Y to Y) into parent
        /// </summary>
        /// <param name="parentView">parentView where child view will be added</param>
        /// <param name="childView">child view which will added into parent view</param>
        public static void AddSubviewFillXY(this NSView parentView, NSView childView)
        {
            // Turned off before adding, so constraints from the autoresizing mask don't conflict
            // with the four edge constraints below.
            childView.TranslatesAutoresizingMaskIntoConstraints = false;
            parentView.AddSubview(childView);

            NSLayoutConstraint.ActivateConstraints(new[]
            {
                childView.TopAnchor.ConstraintEqualTo(parentView.TopAnchor),
                childView.BottomAnchor.ConstraintEqualTo(parentView.BottomAnchor),
                childView.LeadingAnchor.ConstraintEqualTo(parentView.LeadingAnchor),
                childView.TrailingAnchor.ConstraintEqualTo(parentView.TrailingAnchor)
            });
        }

        public static void AddSubviews(this NSView parent, params NSView[] views)
        {
            // A null parent and a null or empty array all return without changing anything.
            if (null == parent || null == views || 0 == views.Length)
            {
                return;
            }
            foreach (var childView in views)
            {
                // Null entries are skipped; the others are added in array order.
                if (null != childView)
                {
                    parent.AddSubview(childView);
                }
            }
        }
    }
}
