using System.ComponentModel;

namespace Wellevia.ClientApp.ScoreViewer.Enums
{
    /// <summary>
    /// The score layout mode.
    /// </summary>
    public enum LayoutMode
    {
        /// <summary>
        /// The Description text is what users see; Fill means fit to width.
        /// </summary>
        [Description("Fit to screen")]
        Fit = 1,
        [Description("Fit to width")]
        Fill = 2,
        [Description("2 pages")]
        TwoPages = 3,
        [Description("4 pages")]
        Grid = 4,
        /// <summary>
        /// Not page layouts: where the score view was opened from, which the page's layout
        /// follows.
        /// </summary>
        FROM_HOME_SCREEN_NAVIGATION = 101,
        FROM_SCORE_OVERLAY_NAVIGATION = 102
    }
}
