using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// Shows and hides the multi purpose tool.
    /// </summary>
    public static class MultiPurposeToolAssistant
    {
        /// <summary>
        /// A tap on the navigator closes the tool's overlay.
        /// </summary>
        public static void ManageVisibilityOfMultiPurposeToolTapped(View tintedOverlay)
        {
            if (tintedOverlay != null)
                tintedOverlay.IsVisible = false;
        }
    }
}
