/*
 * Binds a library row cell to a ContentItemViewModel. The cover goes to the cached image view, and
 * a click on the clickable layer runs the item's SelectCommand. The text fields show the title,
 * the artist and four description lines, and a collection view lists the instrumentation icons
 * through its own data source.
 */
using AppKit;

using CoreGraphics;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding.BindingContext;

using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Converters;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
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
    using Wellevia.ClientApp.Mac.Views;
    using Wellevia.ClientApp.Mac.Views.CustomControls;

    #endregion

    public partial class LibraryCell : BaseLibraryCell<ContentItemViewModel>
    {
        private void Initialize()
        {
        }
        /// <summary>
        /// The cover binding is created on its own and the others go through one binding set; each
        /// is applied as soon as it is declared.
        /// </summary>
        protected override void SetBindings()
        {
            // Main Image binding
            this.CreateBinding(imgView).For(v => v.ImagePath).To((ContentItemViewModel vm) => vm.Cover).Apply();

            // Overlay
            var bindingSet = this.CreateBindingSet<LibraryCell, ContentItemViewModel>();
            // A click on the clickable layer selects (opens) the item.
            bindingSet.Bind(viewContentClickable).For(nameof(ViewWithCommand.Command)).To((ContentItemViewModel vm) => vm.SelectCommand).Apply();

            // Title binding
            bindingSet.Bind(txtFldTitle).To((ContentItemViewModel vm) => vm.Title).Apply();

            // Sub Title Binding
            bindingSet.Bind(txtFldSubtitle).To((ContentItemViewModel vm) => vm.Artist).Apply();

            // The description lines show the item's creator, publisher, genre and opus.
            bindingSet.Bind(txtFldDescription1).To((ContentItemViewModel vm) => vm.Creator).Apply();
            bindingSet.Bind(txtFldDescription2).To((ContentItemViewModel vm) => vm.Publisher).Apply();
            bindingSet.Bind(txtFldDescription3).To((ContentItemViewModel vm) => vm.Genre).Apply();
            bindingSet.Bind(txtFldDescription4).To((ContentItemViewModel vm) => vm.Opus).Apply();

            // Instrument icons
            var iconsSource = new InstrumentsIconsDataSource(collectionImgDescriptions);
            collectionImgDescriptions.DataSource = iconsSource;
            bindingSet.Bind(iconsSource).For(nameof(InstrumentsIconsDataSource.ItemsSource)).To((ContentItemViewModel vm) => vm.InstrumentationIcons).Apply();
        }
    }
}
