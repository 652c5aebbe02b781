using AppKit;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding.Views;
using Wellevia.ClientApp.Core.ViewModels;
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
        /// The icon is the image named by the instrument's icon tag; the title is already
        /// translated.
        /// </summary>
        public override void SetupView(InstrumentModel model, InstrumentCollectionView view) {
            view.Img.Image = NSImage.ImageNamed(model.IconTag);
            view.Lbl.StringValue = model.Title;
        }
    }
}
