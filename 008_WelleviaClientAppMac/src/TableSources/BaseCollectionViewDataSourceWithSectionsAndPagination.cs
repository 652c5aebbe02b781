using System.Collections;
using System.ComponentModel;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;

namespace Wellevia.ClientApp.Mac.TableSources
{
    /// <summary>
    /// Constrains the model to a reference type and section items to IList.
    /// </summary>
    public class BaseCollectionViewDataSourceWithSectionsAndPagination<TModel, TView, SectionType, SectionItemsType> :
        BaseCollectionViewDataSourceWithPagination<TModel, TView>
        where TModel : class where TView : BaseCollectionView where SectionItemsType : IList
    {
        public BaseCollectionViewDataSourceWithSectionsAndPagination(NSCollectionView collectionView) :
            base(collectionView) {
        }

        /// <summary>
        /// Each setup gives the view a fresh binding context, dropping any bindings left from
        /// earlier use.
        /// </summary>
        public override void SetupView(TModel model, TView view) {
            var typedView = (TView) view;
            typedView.BindingContext = new MvxBindingContext();
        }

        protected void PropertyChanged(object sender, PropertyChangedEventArgs e) {
        }

        /// <summary>
        /// Adds nothing yet to the base reload.
        /// </summary>
        protected override void ReloadTableData() {
            base.ReloadTableData();
        }
    }
}
