using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.Printing
{
    /// <summary>
    /// Collection view item whose view is a page tile of the pages collection (a PrintPageCell); the collection view makes it under
    /// <see cref="Identifier"/>.
    /// </summary>
    [Register(nameof(PrintPageCollectionViewItem))]
    public class PrintPageCollectionViewItem : NSCollectionViewItem
    {
        public const string Identifier = nameof(PrintPageCollectionViewItem);

        public override void LoadView()
        {
            View = new PrintPageCell();
        }
    }
}
