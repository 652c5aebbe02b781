/*
 * Fills each icon cell with the image named by the model's Icon. Because this class overrides
 * SetupView without calling the base, no model–view pair is recorded, and a model's property
 * changes do not refresh its view.
 */
using AppKit;
using CoreGraphics;
using MvvmCross.Platforms.Mac.Binding.Views;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Mac.TableSources.Cells;

namespace Wellevia.ClientApp.Mac.TableSources
{
    public class InstrumentsIconsDataSource : BaseCollectionViewDataSource<InstrumentationModel, InstrumentIconCollectionItemView>
    {
        private NSColor _imageTint;

        public InstrumentsIconsDataSource(NSCollectionView collectionView) : base(collectionView) {
        }

        public override void SetupView(InstrumentationModel model, InstrumentIconCollectionItemView view) {
            view.Img.Image = NSImage.ImageNamed(model.Icon);
        }
    }
}
