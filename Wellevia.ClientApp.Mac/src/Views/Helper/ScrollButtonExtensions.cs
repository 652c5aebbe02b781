using AppKit;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Helper
{
    /// <summary>
    /// The arrows that page a symbol strip one item at a time.
    /// </summary>
    public static class ScrollButtonExtensions
    {
        public static void SetUpPresetSymbolScrollLeft(this ViewWithCommand arrow, NSCollectionView collectionView, NSView owner)
        {
            arrow.AddClickAction(_ => ScrollViewButtonHelper.ScrollBy(collectionView, -1));
        }

        public static void SetUpPresetSymbolScrollRight(this ViewWithCommand arrow, NSCollectionView collectionView, NSView owner)
        {
            arrow.AddClickAction(_ => ScrollViewButtonHelper.ScrollBy(collectionView, 1));
        }
    }
}
