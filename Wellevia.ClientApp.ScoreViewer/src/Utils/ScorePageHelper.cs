/*
 * Holds layout constants for score pages and reads the score context, with its layout size and top
 * bar height, from the MvvmCross container.
 */
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Refit;
using Xamarin.Forms;
using MvvmCross;

namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    public static class ScorePageHelper
    {
        public const double PagesPerKdaListScreen = 2.0;
        public const double SkippedPageMultiplier = .125;
        private const double A4Proprotion = 0.7070707070707071;
        private const double MinimalCellHeight = 64.0;

        /// <summary>
        /// Resolved anew on every read, so each property sees whatever context is registered at
        /// that moment.
        /// </summary>
        private static IScoreContext ScoreContext => Mvx.IoCProvider.Resolve<IScoreContext>();

        private static Size LayoutSize => ScoreContext.LayoutSize;
        private static double TopNavBarHeight => ScoreContext.TopNavBarHeight;
    }
}
