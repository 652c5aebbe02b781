/*
 * A search-result row for a playlist, bound to PlaylistInfoViewModel. The bindings show the title,
 * show the follow area only when saving is allowed, and push IsSaved into the write-only
 * IsUnderlyingItemSaved. Each value pushed there calls Initialize and then swaps the action icon
 * and the check mark. The first Initialize adds the check area's click recognizer. Every call
 * points the row and action areas at the current view model's commands, so a reused cell acts on
 * its new item. A Dark background style triggers the same rewiring.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Mac.Navigation;
using Wellevia.ClientApp.Mac.Services;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.Shared;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.Navigation;

namespace Wellevia.ClientApp.Mac.Views.Search
{
    [Register("SearchResultPlaylistCell")]
    public class SearchResultPlaylistCell : BaseTableViewCell<PlaylistInfoViewModel>
    {
        /// <summary>
        /// Write-only. Any type other than a plain playlist sets the daily text, marks the
        /// view model as having an image and restacks the subviews.
        /// </summary>
        public LinkType ModelLinkType
        {
            set
            {
                // Only LinkType.Playlist gets the all-year text. Every other type is treated as
                // shared music.
                if (value == LinkType.Playlist)
                    this.txtFldDescription1.HREFWithType("Updated all year long", LinkType.Playlist);
                else
                {
                    this.txtFldDescription1.HREFWithType("Updated at 12am, every day", LinkType.SharedMusic);
                    // This writes to the view model, not just the view, so the flag stays set on
                    // the item.
                    this.ViewModel.HasImage = true;
                    // The subviews are restacked only on this path, so a playlist row keeps its
                    // designer order.
                    this.ConfigCellAsSharedMusic();
                }
            }
        }

        public bool IsUnderlyingItemSaved
        {
            set
            {
                // The commands are wired before the visuals change, so the click areas match the
                // item the saved state belongs to.
                this.Initialize();

                this.UpdateActionImage(value);

                // The check mark shows exactly when the item is saved.
                if (value)
                    imgCheckMark.Hidden = false;
                else
                    imgCheckMark.Hidden = true;
            }
        }

        #region Cell View Setup
        protected override void SetupCellView()
        {
            base.SetupCellView();
            imgDescription.SetHiddenIfNoUrl();
            imgView.SetHiddenIfNoUrl();
            imgViewForeground.SetHiddenIfNoUrl();
        }
        #endregion

        #region Binding
        protected override void SetBindings()
        {
            base.SetBindings();
            this.txtFldDescription1.ChangeAttribForNonLinkedText();
            this.txtFldDescription2.ChangeAttribForNonLinkedText();

            // The playlist's title shows; its saved state wires the click areas as it arrives.
            BindControl(txtFldTitle, vm => vm.Title);
            // The user's own playlist has no follow button.
            BindVisibility(viewActionContainer, vm => vm.IsSaveToLibraryVisible);
            // The binding targets the cell's own property by name; nameof keeps that string in
            // step with the property. Every IsSaved change then arrives through the setter.
            using (var set = this.CreateBindingSet<SearchResultPlaylistCell, PlaylistInfoViewModel>())
            {
                set.Bind(this).For(nameof(IsUnderlyingItemSaved)).To(vm => vm.IsSaved);
                set.Apply();
            }
        }

        /// <summary>
        /// Configs the cell as shared music.
        /// </summary>
        private void ConfigCellAsSharedMusic()
        {
            // Each view is removed before it is re-added, so AddSubview puts it on top of the
            // views already added. The final order from back to front is: first description,
            // image, foreground image, second description, check mark.
            imgViewForeground.RemoveFromSuperview();
            imgView.RemoveFromSuperview();
            txtFldDescription2.RemoveFromSuperview();
            imgCheckMark.RemoveFromSuperview();
            txtFldDescription1.RemoveFromSuperview();
            this.AddSubview(txtFldDescription1);
            this.AddSubview(imgView);
            this.AddSubview(imgViewForeground);
            this.AddSubview(txtFldDescription2);
            this.AddSubview(imgCheckMark);
        }

        /// <summary>
        /// This guards the one-time recognizer setup. Without it, each saved-state update or
        /// selection would add another check-area recognizer and run the toggle once per
        /// recognizer.
        /// </summary>
        private bool isInitialized;
        private void Initialize()
        {
            if (isInitialized)
            {
                // On later calls, the commands are cleared and reassigned to the current view
                // model, and no recognizer is added.
                this.UnsubscribeCellEvents();
                this.SubscribeCellEvents();
                return;
            }

            this.SubscribeCellEvents();

            // The handler reads ViewModel at click time and passes it as the parameter, so it
            // follows the cell's item after reuse.
            this.viewCheckMarkContainer.AddGestureRecognizer(new NSClickGestureRecognizer((s) =>
            {
                this.ViewModel.LibrarySaveToggleCommand?.Execute(ViewModel);
            }));

            isInitialized = true;
        }

        /// <summary>
        /// Wires the click areas to the item's commands: the row opens the item, the action area
        /// saves it to or removes it from the library.
        /// </summary>
        private void SubscribeCellEvents()
        {
            // A null view model leaves both areas with no command.
            viewContentClickable.Command = ViewModel?.SelectCommand;
            viewActionContainer.Command = ViewModel?.LibrarySaveToggleCommand;
        }

        private void UnsubscribeCellEvents()
        {
            viewContentClickable.Command = null;
            viewActionContainer.Command = null;
        }

        /// <summary>The action icon shows a tick for a saved item and a plus for one to save.</summary>
        private void UpdateActionImage(bool isSaved)
        {
            imgAction.Image = NSImage.ImageNamed(isSaved ? ButtonIcons.Tick : ButtonIcons.Plus);
        }
        #endregion

        /// <summary>
        /// AppKit sets a cell view's background style to Dark while its row is drawn selected, so
        /// selecting the row rewires the click areas.
        /// </summary>
        public override NSBackgroundStyle BackgroundStyle
        {
            set
            {
                base.BackgroundStyle = value;
                if (value == NSBackgroundStyle.Dark)
                    this.Initialize();
            }
        }

        #region Outlets
        [Outlet]
        WelleViaImageView imgAction { get; set; }

        [Outlet]
        WelleViaImageView imgCheckMark { get; set; }

        [Outlet]
        MvxCachedImageView imgDescription { get; set; }

        [Outlet]
        MvxCachedImageView imgView { get; set; }

        [Outlet]
        ImageFillAspectView imgViewForeground { get; set; }

        [Outlet]
        WelleviaTextField txtFldDescription1 { get; set; }

        [Outlet]
        WelleviaTextField txtFldDescription2 { get; set; }

        [Outlet]
        WelleviaTextField txtFldSubtitle { get; set; }

        [Outlet]
        WelleviaTextField txtFldTitle { get; set; }

        [Outlet]
        ViewWithCommand viewActionContainer { get; set; }

        [Outlet]
        ViewWithCommand viewCheckMarkContainer { get; set; }

        [Outlet]
        ViewWithCommand viewContentClickable { get; set; }
        #endregion

        #region ReleaseOutlets
        void ReleaseDesignerOutlets()
        {
            // Clearing the commands drops the areas' references to the view model's commands.
            this.UnsubscribeCellEvents();
        }
        #endregion
    }
}
