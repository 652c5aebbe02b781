/*
 * Shows sectioned data: the items source holds key–list pairs, one per section, and counts and
 * items are looked up by section and item index. Each cell view gets a new binding context when it
 * is set up.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;

namespace Wellevia.ClientApp.Mac.TableSources
{
    public class BaseCollectionViewDataSourceWithSectionsAndPagination<TModel, TView, SectionType, SectionItemsType> :
        BaseCollectionViewDataSourceWithPagination<TModel, TView>
        where TModel : class where TView : BaseCollectionView where SectionItemsType : IList
    {
        public BaseCollectionViewDataSourceWithSectionsAndPagination(NSCollectionView collectionView) :
            base(collectionView) {
        }

        /// <summary>
        /// Replaces the base setup without calling it, so no model–view pair or data context is
        /// recorded; the view only gets a fresh binding context.
        /// </summary>
        public override void SetupView(TModel model, TView view) {
            var typedView = (TView) view;
            typedView.BindingContext = new MvxBindingContext();
        }

        /// <summary>
        /// The items source holds the sections, each a key and its list of items, in order.
        /// </summary>
        private List<SectionItemsType> Sections =>
            (ItemsSource ?? new object[0]).OfType<KeyValuePair<SectionType, SectionItemsType>>().Select(section => section.Value).ToList();

        /// <summary>
        /// Exported by selector so AppKit finds this optional data source method.
        /// </summary>
        [Export("numberOfSectionsInCollectionView:")]
        public nint GetNumberOfSections(NSCollectionView collectionView) => Sections.Count;

        /// <summary>
        /// An index past the last section throws from the list indexer.
        /// </summary>
        public override nint GetNumberofItems(NSCollectionView collectionView, nint section) => Sections[(int) section].Count;

        /// <summary>
        /// The item for the index path, its view set up for the model at that place of its section.
        /// </summary>
        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath) {
            // The identifier is always the view type's name.
            var item = collectionView.MakeItem(typeof(TView).Name, indexPath);
            // Section 1, item 2 gives the third model of the second section; an entry that is not
            // a TModel leaves the item without setup.
            if (item?.View is TView view && Sections[(int) indexPath.Section][(int) indexPath.Item] is TModel model) {
                SetupView(model, view);
            }

            return item;
        }

        protected void PropertyChanged(object sender, PropertyChangedEventArgs e) {
        }

        protected override void ReloadTableData() {
            // Only defers to the base reload.
            base.ReloadTableData();
        }
    }
}
