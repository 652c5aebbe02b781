using AppKit;

namespace Wellevia.ClientApp.Mac
{
    /// <summary>
    /// The main window's content: the screen shown, or a view shown in its place.
    /// </summary>
    public static class DashboardView
    {
        private static NSView _alternativeView;

        /// <summary>
        /// Shows the view over the main window's screen, in place of any shown before; null shows
        /// the screen itself again.
        /// </summary>
        public static void SetContentAlternativeView(NSView view)
        {
            _alternativeView?.RemoveFromSuperview();
            _alternativeView = view;
            if (view != null)
            {
                NSApplication.SharedApplication.MainWindow?.ContentView?.AddSubview(view);
            }
        }
    }
}
