using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.Printing
{
    /// <summary>
    /// Collection view item whose view is a range chip of the selected-pages strip (a PagesRangeCell); the collection view makes it under
    /// <see cref="Identifier"/>.
    /// </summary>
    [Register(nameof(PagesRangeCollectionViewItem))]
    public class PagesRangeCollectionViewItem : NSCollectionViewItem
    {
        public const string Identifier = nameof(PagesRangeCollectionViewItem);

        public override void LoadView()
        {
            View = new PagesRangeCell();
        }
    }
}
