using AppKit;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Table
{
    /// <summary>
    /// Finds the scroll view a view scrolls in.
    /// </summary>
    public static class NSScrollViewFinder
    {
        /// <summary>
        /// The nearest scroll view among the view's superviews (the view itself when it is one);
        /// null when it scrolls in none.
        /// </summary>
        public static NSScrollView FindRecusively(NSView view)
        {
            if (view == null)
                return null;
            return view as NSScrollView ?? FindRecusively(view.Superview);
        }
    }
}
