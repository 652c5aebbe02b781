using System.Runtime.CompilerServices;
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Navigation;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Navigation;
using Wellevia.ClientApp.Mac.Services;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.Shared;
using Wellevia.ClientApp.Core.Extensions;

namespace Wellevia.ClientApp.Mac.Views.Search
{
	/// <summary>
	/// Search result cell for an artist, with thumbnail click and saved state.
	/// </summary>
	[Register("SearchResultArtistCell")]
    public class SearchResultArtistCell : BaseTableViewCell<ArtistInfoViewModel>
	{
        private bool isInitialized;
        /// <summary>
        /// On first call, subscribes and adds one click recognizer. Later calls unsubscribe then
        /// resubscribe, so handlers stay single.
        /// </summary>
        private void Initialize()
        {
            if (isInitialized)
            {
                this.UnsubscribeCellEvents();
                this.SubscribeCellEvents();
                return;
            }

            this.SubscribeCellEvents();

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
            viewContentClickable.Command = ViewModel?.SelectCommand;
            viewActionContainer.Command = ViewModel?.LibrarySaveToggleCommand;
        }

        private void UnsubscribeCellEvents()
        {
            viewContentClickable.Command = null;
            viewActionContainer.Command = null;
        }

        /// <summary>
        /// When the style becomes dark the cell events are wired anew (the bindings wired them
        /// first, with the check area's click).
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

        #region Cell View Setup
        protected override void SetupCellView()
        {
            base.SetupCellView();
            imgView.SetHiddenIfNoUrl();
        }
        #endregion

        #region Binding
        protected override void SetBindings()
        {
            base.SetBindings();
            this.txtFldDescription1.ChangeAttribForNonLinkedText();
            this.txtFldDescription2.ChangeAttribForNonLinkedText();

            // The artist's name shows; the row opens the artist, its button follows or unfollows it.
            BindControl(txtFldTitle, vm => vm.Name);
            BindControl(viewContentClickable, vm => vm.SelectCommand);
            BindControl(viewActionContainer, vm => vm.LibrarySaveToggleCommand);
            // The check mark shows on a followed artist; its area saves or removes the artist.
            BindVisibility(imgCheckMark, vm => vm.IsSaved);
            Initialize();
        }
        #endregion

        #region Outlets
        [Outlet]
        NSImageView imgAction { get; set; }

        [Outlet]
        NSImageView imgCheckMark { get; set; }

        [Outlet]
        MvxCachedImageView imgView { get; set; }

        [Outlet]
        WelleviaTextField txtFldDescription1 { get; set; }

        [Outlet]
        WelleviaTextField txtFldDescription2 { get; set; }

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
            // Removes the subscriptions made in Initialize.
            this.UnsubscribeCellEvents();
        }
        #endregion
	}
}
