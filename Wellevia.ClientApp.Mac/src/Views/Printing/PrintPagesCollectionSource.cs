/*
 * Data source for the print page tiles. It registers the item class under the given identifier. In
 * SetupView, when the model carries an NSView as ScoreCollectionView, it moves that view into the
 * tile's cell. There it removes constraints left from earlier setups, insets the view 91 points
 * from each side and fixes its height to the cell's current height.
 */
using System.Linq;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.Printing
{
    public class PrintPagesCollectionSource : BaseCollectionViewDataSource<PrintPageItemModel, PrintPageCell>
    {
        public PrintPagesCollectionSource(NSCollectionView collectionView, string itemIdentifier)
            : base(collectionView, itemIdentifier)
        {
            // Lets the collection view create PrintPageCollectionViewItem instances for this
            // identifier.
            collectionView.RegisterClassForItem(typeof(PrintPageCollectionViewItem), itemIdentifier);
        }

        #region Overrides of BaseCollectionViewDataSource<PrintPageItemModel,PrintPageCell>

        public override void SetupView(PrintPageItemModel model, PrintPageCell view)
        {
            base.SetupView(model, view);

            NSLayoutConstraint collectionHeightConstrinat = null;
            // Null when the model has no view or holds something other than an NSView; the cell
            // then keeps only the base setup.
            var collectionView = model.ScoreCollectionView as NSView;
            if (collectionView != null)
            {
                // Detaches the view from the cell it was in before, since a view has only one
                // superview.
                collectionView.RemoveFromSuperview();
                view.ViewWillDisappear();
                view.AddSubview(collectionView);
                //Set the proper height for the Score View to fit the score image
                collectionHeightConstrinat =
                    NSLayoutConstraint.Create(collectionView, NSLayoutAttribute.Height, NSLayoutRelation.Equal,
                        null, NSLayoutAttribute.NoAttribute, 1, view.Frame.Height);

                // Drops the cell's constraints whose second item is this view, such as earlier
                // leading and trailing pins.
                view.RemoveConstraints(view.Constraints.Where(x => x.SecondItem != null && x.SecondItem.Equals(collectionView)).ToArray());
                // Drops the view's own fixed-height constraints (no second item) so the new height
                // does not conflict with an old one.
                collectionView.RemoveConstraints(collectionView.Constraints.Where(x => x.SecondItem == null && x.FirstAttribute == NSLayoutAttribute.Height && collectionView.Equals(x.FirstItem)).ToArray());

                var leadingConstraint = NSLayoutConstraint.Create(collectionView, NSLayoutAttribute.Leading,
                    NSLayoutRelation.Equal, view, NSLayoutAttribute.Leading, 1, 91);

                // With both insets, a 600-point-wide cell leaves the view 600 − 91 − 91 = 418
                // points wide.
                var trailingConstraint = NSLayoutConstraint.Create(collectionView, NSLayoutAttribute.Trailing,
                    NSLayoutRelation.Equal, view, NSLayoutAttribute.Trailing, 1, -91);

                view.AddConstraints(new[]
                {
                    leadingConstraint,
                    trailingConstraint,
                });

                collectionView.AddConstraints(new[]
                {
                    collectionHeightConstrinat
                });
            }
        }
        #endregion
    }
}
