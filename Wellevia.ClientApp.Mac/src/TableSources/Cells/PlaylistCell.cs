/*
 * Binds a playlist row cell to a MusicItemViewModel. The cover, overlay layers, titles, colours,
 * hover text and four action titles all come from the view model. IsOverlay shows the clickable
 * overlay and the foreground layers and picks the image container colour. IsPartInfoVisible drives
 * the selection states, the underline colour and the action container colour. The instrumentation
 * icons reach the collection view through a list-to-collection converter, which also receives the
 * collection view and its width constraint.
 */
using AppKit;

using Foundation;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding.BindingContext;

using Wellevia.ClientApp.Core.Converters;
using Wellevia.ClientApp.Core.Enums;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Converters;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    using System.Collections.Generic;

    using AppKit;

    using Foundation;

    using MvvmCross.Platforms.Mac.Binding.BindingContext;

    using Wellevia.ClientApp.Core.Converters;
    using Wellevia.ClientApp.Core.Enums;
    using Wellevia.ClientApp.Core.Extensions;
    using Wellevia.ClientApp.Core.ViewModels;
    using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
    using Wellevia.ClientApp.Mac.Views;
    using Wellevia.ClientApp.Mac.Views.CustomControls;

    public partial class PlaylistCell : PlaylistBaseCell
    {      

        private void Initialize()
        {
        }

        /// <summary>
        /// Bindings made with CreateBinding attach to the cell directly and the rest go through one
        /// binding set; each is applied as soon as it is declared.
        /// </summary>
        protected override void SetBindings()
        {
            // Main Image Binding
            this.CreateBinding(imgView).For(v => v.ImagePath).To((MusicItemViewModel vm) => vm.Cover).Apply();
            // The cover view marks its bottom as selected while the part info is visible.
            this.CreateBinding(imgView).For(v => v.IsBottomSelected).To((MusicItemViewModel vm) => vm.IsPartInfoVisible).Apply();

            var bindingSet = this.CreateBindingSet<PlaylistCell, MusicItemViewModel>();

            // The inverted converter hides the clickable overlay unless IsOverlay is true; the two
            // foreground layers below use the same rule.
            bindingSet.Bind(viewContentClickable).For(v => v.Hidden).To((MusicItemViewModel vm) => vm.IsOverlay).WithConversion(new BoolInvertionConverter()).Apply();
            bindingSet.Bind(viewContentClickable).For(v => v.IsSelected).To((MusicItemViewModel vm) => vm.IsPartInfoVisible).Apply();

            // The stopped state of the overlay comes from CurrentTrackIndex through
            // IntToPlayerStateConverter.
            this.CreateBinding(viewContentClickable).For(v => v.IsStopped).To((MusicItemViewModel vm) => vm.CurrentTrackIndex).WithConversion(new IntToPlayerStateConverter()).Apply();

            // Each foreground image reads the "imageUrl" entry of its layer dictionary and falls
            // back to null when that key is absent.
            bindingSet.Bind(imgViewForeground1).For(v => v.ImageUrl).To((MusicItemViewModel vm) => vm.FirstLayer.GetValueOrDefault("imageUrl", null)).Apply();
            this.CreateBinding(imgViewForeground1).For(v => v.Hidden).To((MusicItemViewModel vm) => vm.IsOverlay).WithConversion(new BoolInvertionConverter()).Apply();

            bindingSet.Bind(imgViewForeground2).For(v => v.ImageUrl).To((MusicItemViewModel vm) => vm.SecondLayer.GetValueOrDefault("imageUrl", null)).Apply();
            this.CreateBinding(imgViewForeground2).For(v => v.Hidden).To((MusicItemViewModel vm) => vm.IsOverlay).WithConversion(new BoolInvertionConverter()).Apply();

            bindingSet.Bind(txtFldTitle).To((MusicItemViewModel vm) => vm.Title).Apply();
            // Title and subtitle colours arrive as strings, and StringToColorConverter turns them
            // into text colours.
            this.CreateBinding(txtFldTitle).For(v => v.TextColor).To((MusicItemViewModel vm) => vm.TitleColor).WithConversion(new StringToColorConverter()).Apply();

            // The subtitle shows the artist.
            bindingSet.Bind(txtFldSubtitle).To((MusicItemViewModel vm) => vm.Artist).Apply();
            this.CreateBinding(txtFldSubtitle).For(v => v.TextColor).To((MusicItemViewModel vm) => vm.SubtitleColor).WithConversion(new StringToColorConverter()).Apply();
            // Hover text and hover speed pass straight through to the subtitle field.
            this.CreateBinding(txtFldSubtitle).For(v => v.HoverText).To((MusicItemViewModel vm) => vm.HoveringText).Apply();
            this.CreateBinding(txtFldSubtitle).For(v => v.HoverSpeed).To((MusicItemViewModel vm) => vm.HoverSpeed).Apply();
            
            //For partInfoView
            this.CreateBinding(boxUnderline).For(v => v.BoxColor).To((MusicItemViewModel vm) => vm.IsPartInfoVisible)
                .WithConversion(new LibraryCellUnderlineConverter())
                .Apply();

            // Each action title passes through MaxCharacterConverter before it is displayed.
            bindingSet.Bind(txtFldDescription1).To((MusicItemViewModel vm) => vm.ActionTitle1).WithConversion(new MaxCharacterConverter()).Apply();
            bindingSet.Bind(txtFldDescription2).To((MusicItemViewModel vm) => vm.ActionTitle2).WithConversion(new MaxCharacterConverter()).Apply();
            bindingSet.Bind(txtFldDescription3).To((MusicItemViewModel vm) => vm.ActionTitle3).WithConversion(new MaxCharacterConverter()).Apply();
            bindingSet.Bind(txtFldDescription4).To((MusicItemViewModel vm) => vm.ActionTitle4).WithConversion(new MaxCharacterConverter()).Apply();

            // Both container backgrounds come from converters: the action container follows
            // IsPartInfoVisible and the image container follows IsOverlay.
            bindingSet.Bind(viewActionContainer)
                .For(v => v.LayerBackgroundColor)
                .To((MusicItemViewModel vm) => vm.IsPartInfoVisible)
                .WithConversion(new LibraryCellActionHoverColorValueConverter())
                .Apply();
            bindingSet.Bind(viewImageContainer).For(v => v.LayerBackgroundColor).To((MusicItemViewModel vm) => vm.IsOverlay).WithConversion(new LibraryCellImageHoverColorValueConverter()).Apply();

            //For layerInstrumentDescription

            bindingSet.Bind(collectionImgDescriptions)
                .For(v => v.ItemsSource)
                .To((MusicItemViewModel vm) => vm.InstrumentationIcons)
                .WithConversion(new ListImageToElementCollectionConverter<InstrumentIconTemplateCollection>(this.collectionImgDescriptions, this.constraintInstrumentIconCollectionWidth), new object()).Apply();
        }
    }
}
