/*
 * Discover strip row with a title, a View all link bound to the strip's command, and a collection
 * view of the strip's items paged by next and previous arrows. The items arrive through the
 * write-only Items property, which replaces the collection view's source on each update.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Views;
using MvvmCross.Binding.ExtensionMethods;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
    [Register("StripCell")]
    public class StripCell : BaseTableViewCell<IContentStripViewModel>
    {
        protected override void SetBindings()
        {
            BindControl(lbl, vm => vm.Title);
            // ViewAllCommand is a command and lblViewAll is a WelleviaTextField, so BindControl
            // binds the member to the field's Command.
            BindControl(lblViewAll, vm => vm.ViewAllCommand);
            // The link's text is set here rather than bound, so every strip shows the same
            // localized text.
            lblViewAll.EnabledCommand = true;
            lblViewAll.StringValue = AppResource.ViewAll;

            // The strip's items fill the collection view.
            var set = this.CreateBindingSet<StripCell, ContentStripViewModel>();
            // The set is typed on ContentStripViewModel while the cell's item type is the
            // interface; the StripItems path is read from the row's data context.
            set.Bind(this).For(nameof(Items)).To(vm => vm.StripItems);
            set.Apply();

            // The arrows page the strip's scroll view, which takes the collection view's place.
            var scroll = collectionView.SetupScrollView();
            // Each arrow runs one page step of the scroll view through a command. The commands are
            // set once, because SetBindings runs once per cell.
            btnNext.Command = new MvxCommand(scroll.ScrollPageForward);
            btnPrev.Command = new MvxCommand(scroll.ScrollPageBackward);
        }

        /// <summary>
        /// Write-only: each set gives the collection view a source over the new items.
        /// </summary>
        public System.Collections.IEnumerable Items
        {
            set
            {
                // A new StripCellSource is made over each value, then ReloadData redraws the
                // collection view from it. A null value is passed to the source as it is.
                collectionView.DataSource = new StripCellSource(collectionView, value);
                collectionView.ReloadData();
            }
        }

        void ScrollView_Scrolled(object sender, ScrollPosition[] e)
        {
        }

        [Outlet]
        ViewWithCommand btnNext { get; set; }

        [Outlet]
        ViewWithCommand btnPrev { get; set; }

        [Outlet]
        NSCollectionView collectionView { get; set; }

        [Outlet]
        NSTextField lbl { get; set; }

        [Outlet]
        WelleviaTextField lblViewAll { get; set; }

        /// <summary>
        /// Disposes and nulls each outlet that is still set.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnNext != null)
            {
                btnNext.Dispose();
                btnNext = null;
            }

            if (btnPrev != null)
            {
                btnPrev.Dispose();
                btnPrev = null;
            }

            if (collectionView != null)
            {
                collectionView.Dispose();
                collectionView = null;
            }

            if (lbl != null)
            {
                lbl.Dispose();
                lbl = null;
            }

            if (lblViewAll != null)
            {
                lblViewAll.Dispose();
                lblViewAll = null;
            }
        }
    }
}
