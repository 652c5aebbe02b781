using AppKit;

namespace Wellevia.ClientApp.Mac.Views
{
    public static class ConstraintEdgesExtensions
    {
        /// <summary>
        /// Pins the child (already a subview) to the container's four edges, inset by the offsets
        /// when given.
        /// </summary>
        public static void ConstraintEdgesTo(this NSView container, NSView child, EdgeOffsets offsets = null)
        {
            child.TranslatesAutoresizingMaskIntoConstraints = false;
            NSLayoutConstraint.ActivateConstraints(new[]
            {
                child.TopAnchor.ConstraintEqualToAnchor(container.TopAnchor, offsets?.Top ?? 0),
                child.LeadingAnchor.ConstraintEqualToAnchor(container.LeadingAnchor, offsets?.Left ?? 0),
                container.BottomAnchor.ConstraintEqualToAnchor(child.BottomAnchor, offsets?.Bottom ?? 0),
                container.TrailingAnchor.ConstraintEqualToAnchor(child.TrailingAnchor, offsets?.Right ?? 0),
            });
        }
    }
}
