using AppKit;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding.Views;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Resources;
using Wellevia.ClientApp.Mac.TableSources.Cells;

namespace Wellevia.ClientApp.Mac.TableSources
{
    /// <summary>
    /// Shows each instrument with the icon of its selected variation and a translated name.
    /// </summary>
    public class InstrumentsDataSource : BaseCollectionViewDataSource<InstrumentModel, InstrumentCollectionView>
    {
        public InstrumentsDataSource(NSCollectionView collectionView) : base(collectionView) {
        }

        /// <summary>
        /// Needs a non-null SelectedVariation; the name is passed through translation, not shown
        /// raw.
        /// </summary>
        public override void SetupView(InstrumentModel model, InstrumentCollectionView view) {
            view.Img.Image = model.SelectedVariation.Icon;
            view.Lbl.StringValue = LocalizationHelper.GetTextTranslation(model.Name);
        }
    }
}
