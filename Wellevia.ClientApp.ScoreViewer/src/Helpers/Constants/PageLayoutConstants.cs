/*
 * Image paths for the four page layout icons: fit, fit to width, two pages and grid. Each comes in
 * a normal and a gray variant, which differ only by a Gray suffix before the extension.
 */
namespace Wellevia.ClientApp.ScoreViewer.Helpers.Constants
{
    public static class PageLayoutConstants
    {
        public const string PageFitIcon = "Images/pageFit.png";
        public const string PageFillIcon = "Images/pageWidth.png";
        public const string TwoPagesIcon = "Images/page2.png";
        public const string GridIcon = "Images/pageGrid.png";
        public const string PageFitIconGray = "Images/pageFitGray.png";
        public const string PageFillIconGray = "Images/pageWidthGray.png";
        public const string TwoPagesIconGray = "Images/page2Gray.png";
        public const string GridIconGray = "Images/pageGridGray.png";
    }
}
