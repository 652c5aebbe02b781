using AppKit;

using CoreGraphics;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding.BindingContext;

using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Utils;
using Wellevia.ClientApp.Mac.Views;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    #region using declarations

    using AppKit;

    using CoreGraphics;

    using MvvmCross.Platforms.Mac.Binding;
    using MvvmCross.Platforms.Mac.Binding.BindingContext;
    using MvvmCross.Platforms.Mac.Views;

    using Wellevia.ClientApp.Core.ViewModels;
    using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
    using Wellevia.ClientApp.Mac.Utils;
    using Wellevia.ClientApp.Mac.Views;
    using Wellevia.ClientApp.Mac.Views.CustomControls;
    using Wellevia.ClientApp.Mac.Views.CustomControls.CachedImage;

    #endregion

    public partial class LibraryCell : BaseLibraryCell<ContentItemViewModel>
    {
        private void Initialize()
        {
        }
        /// <summary>
        /// Binds the library item's images, texts and action icons. The overlay flag IsOverlay
        /// drives visibility of the clickable layer and both foreground layers, the underline and
        /// the image backdrop.
        /// </summary>
        protected override void SetBindings()
        {
            // Main Image binding
            this.CreateBinding(imgView).For(v => v.ImageUrl).To((ContentItemViewModel vm) => vm.Image).Apply();
            // The selection state is forwarded to the image view, so its state is refreshed when
            // IsSelected changes.
            this.CreateBinding(imgView).For(v => v.InvalidateHandState).To((ContentItemViewModel vm) => vm.IsSelected).Apply();

            // Overlay
            var bindingSet = this.CreateBindingSet<LibraryCell, ContentItemViewModel>();
            // The clickable overlay is visible only while IsOverlay is true.
            bindingSet.Bind(viewContentClickable).For(v => v.IsHidden).To((ContentItemViewModel vm) => vm.IsOverlay).WithConversion(new InverseBooleanValueConverter()).Apply();
            bindingSet.Bind(viewContentClickable).For(v => v.IsSelected).To((ContentItemViewModel vm) => vm.IsSelected).Apply();

            //For first layer
            bindingSet.Bind(imgViewForeground1).For(v => v.ImageUrl).To((ContentItemViewModel vm) => vm.FirstLayer.GetValueOrDefault("imageUrl", null)).Apply();
            this.CreateBinding(imgViewForeground1).For(v => v.Hidden).To((ContentItemViewModel vm) => vm.IsOverlay).WithConversion(new InverseBooleanValueConverter()).Apply();

            //For second layer
            bindingSet.Bind(imgViewForeground2).For(v => v.ImageUrl).To((ContentItemViewModel vm) => vm.SecondLayer.GetValueOrDefault("imageUrl", null)).Apply();
            this.CreateBinding(imgViewForeground2).For(v => v.Hidden).To((ContentItemViewModel vm) => vm.IsOverlay).WithConversion(new InverseBooleanValueConverter()).Apply();

            // Title binding
            bindingSet.Bind(txtFldTitle).To((ContentItemViewModel vm) => vm.Title).Apply();
            // Color values from the view model become NSColor through ColorValueConverter.
            this.CreateBinding(txtFldTitle).For(v => v.TextColor).To((ContentItemViewModel vm) => vm.TitleColor).WithConversion(new ColorValueConverter()).Apply();

            // Sub Title Binding
            bindingSet.Bind(txtFldSubtitle).To((ContentItemViewModel vm) => vm.Subtitle).Apply();
            this.CreateBinding(txtFldSubtitle).For(v => v.TextColor).To((ContentItemViewModel vm) => vm.SubtitleColor).WithConversion(new ColorValueConverter()).Apply();
            this.CreateBinding(txtFldSubtitle).For(v => v.HoverText).To((ContentItemViewModel m) => m.HoveringText).Apply();

            //For action
            bindingSet.Bind(boxUnderline).For(v => v.BoxColor).To((ContentItemViewModel vm) => vm.IsOverlay).WithConversion(new LibraryCellUnderlineConverter()).Apply();

            // Each action title passes through MaxCharacterConverter before display.
            bindingSet.Bind(txtFldDescription1).To((ContentItemViewModel vm) => vm.ActionTitle1).WithConversion(new MaxCharacterConverter()).Apply();
            bindingSet.Bind(txtFldDescription2).To((ContentItemViewModel vm) => vm.ActionTitle2).WithConversion(new MaxCharacterConverter()).Apply();
            bindingSet.Bind(txtFldDescription3).To((ContentItemViewModel vm) => vm.ActionTitle3).WithConversion(new MaxCharacterConverter()).Apply();
            bindingSet.Bind(txtFldDescription4).To((ContentItemViewModel vm) => vm.ActionTitle4).WithConversion(new MaxCharacterConverter()).Apply();

            bindingSet.Bind(viewImageContainer).For(v => v.LayerBackgroundColor).To((ContentItemViewModel vm) => vm.IsOverlay).WithConversion(new LibraryCellImageHoverColorValueConverter()).Apply();

            // Image Icons color
            bindingSet.Bind(collectionImgDescriptions).For(c => c.ItemsSource).To((ContentItemViewModel vm1) => vm1.ActionIcons)
                .WithConversion(new ListImageToElementCollectionConverter<InstrumentIconTemplateCollection>(this.collectionImgDescriptions, this.constraintInstrumentIconCollectionWidth), new object()).Apply();
        }
    }
}
