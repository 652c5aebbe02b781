using System.Linq;
using Wellevia.ClientApp.Core.Models;
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Mac.Navigation;
using Wellevia.ClientApp.Core.Navigation;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.Platform.Contracts;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Mac.Views.Search
{
    /// <summary>
    /// Search result cell for an edition, with composer link, instrumentation links and saved mark.
    /// </summary>
    [Register("SearchResultMusicCell")]
    public class SearchResultMusicCell : BaseTableViewCell<EditionItemViewModel>
    {
        /// <summary>
        /// Write-only; a null or empty list leaves the previous links in place, since it returns
        /// before they are cleared.
        /// </summary>
        public System.Collections.Generic.IList<InstrumentationModel> DescriptionImages
        {
            set
            {
                if (value == null || value.Count == 0)
                    return;

                var lst = value.Select(m => m.Icon).ToList();

                txtFldDescription2.CleanButtonNote();
                txtFldDescription3.CleanButtonNote();
                txtFldDescription4.CleanButtonNote();

                // Links fill from the right: the first item goes to field 4, the second to 3, the
                // third to 2. With two items, field 2 stays empty after cleaning. Items past the
                // third are not shown.
                if (lst.Count >= 3)
                {
                    txtFldDescription2.HREFWithType(lst[2], LinkType.Instrument, value[2].Icon);
                }
                if (lst.Count >= 2)
                {
                    txtFldDescription3.HREFWithType(lst[1], LinkType.Instrument, value[1].Icon);
                }
                if (lst.Count >= 1)
                    txtFldDescription4.HREFWithType(lst[0], LinkType.Instrument, value[0].Icon);
            }

        }

        /// <summary>
        /// Write-only; each set subscribes to the current view model's property changes once, then
        /// updates the action image and shows the check mark only when saved.
        /// </summary>
        public bool IsUnderlyingItemSaved
        {
            set
            {
                this.Initialize();

                this.UpdateActionImage(value);

                if (value)
                    imgCheckMark.Hidden = false;
                else
                    imgCheckMark.Hidden = true;
            }
        }

        /// <summary>
        /// A restricted item hides the containers and an unrestricted one shows them again, so a
        /// reused cell follows its item.
        /// </summary>
        public bool IsRestricted
        {
            set
            {
                viewContentClickable.Hidden = value;
                viewCheckContainer.Hidden = value;
                viewActionContainer.Hidden = value;
            }
        }

        #region Cell View Setup
        protected override void SetupCellView()
        {
            base.SetupCellView();
            imgDescription1.SetHiddenIfNoUrl();
        }
        #endregion

        #region Binding
        protected override void SetBindings()
        {
            base.SetBindings();

            // Clicking the composer image navigates to the composer (the item's artist).
            this.imgDescription1.AddGestureRecognizer(new NSClickGestureRecognizer((s) =>
            {
                // The view model is read at click time, so a reused cell uses its current item.
                var viewModel = ViewModel;
                viewModel?.ShowArtistCommand.Execute();
            }));

            this.txtFldDescription1.ChangeAttribForNonLinkedText();

            // The item's title and saved state show; the row opens the item, the action area
            // saves it to or removes it from the library.
            BindControl(txtFldTitle, vm => vm.Title);
            BindControl(viewContentClickable, vm => vm.SelectCommand);
            BindControl(viewActionContainer, vm => vm.LibrarySaveToggleCommand);
            using (var set = this.CreateBindingSet<SearchResultMusicCell, EditionItemViewModel>())
            {
                set.Bind(this).For(nameof(IsUnderlyingItemSaved)).To(vm => vm.IsSaved);
                set.Apply();
            }
        }

        /// <summary>
        /// The view model the cell listens to: one at a time, moved when the cell is reused.
        /// </summary>
        private EditionItemViewModel _subscribedViewModel;
        private void Initialize()
        {
            if (_subscribedViewModel == ViewModel)
                return;

            if (_subscribedViewModel != null)
                _subscribedViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            _subscribedViewModel = ViewModel;
        }

        /// <summary>A change of the item's saved state updates the action image and the check mark.</summary>
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(EditionItemViewModel.IsSaved))
                BeginInvokeOnMainThread(() => IsUnderlyingItemSaved = ViewModel.IsSaved);
        }

        /// <summary>The action icon shows a tick for a saved item and a plus for one to save.</summary>
        private void UpdateActionImage(bool isSaved)
        {
            imgAction.Image = NSImage.ImageNamed(isSaved ? ButtonIcons.Tick : ButtonIcons.Plus);
        }
        #endregion

        #region Outlets
        [Outlet]
        WelleViaImageView imgAction { get; set; }

        [Outlet]
        WelleViaImageView imgCheckMark { get; set; }

        [Outlet]
        MvxCachedImageView imgDescription1 { get; set; }

        [Outlet]
        NSImageView imgDescription2 { get; set; }

        [Outlet]
        NSImageView imgDescription3 { get; set; }

        [Outlet]
        MvxCachedImageView imgView { get; set; }

        [Outlet]
        WelleviaTextField txtFldDescription1 { get; set; }

        [Outlet]
        WelleviaTextField txtFldDescription2 { get; set; }

        [Outlet]
        WelleviaTextField txtFldDescription3 { get; set; }

        [Outlet]
        WelleviaTextField txtFldDescription4 { get; set; }

        [Outlet]
        WelleviaTextField txtFldSubtitle { get; set; }

        [Outlet]
        WelleviaTextField txtFldTitle { get; set; }

        [Outlet]
        ViewWithCommand viewActionContainer { get; set; }

        [Outlet]
        ViewWithCommand viewCheckContainer { get; set; }

        [Outlet]
        ViewWithCommand viewContentClickable { get; set; }
        #endregion

        #region ReleaseOutlets
        void ReleaseDesignerOutlets()
        {
            // Detaches from the current view model; a handler added to an earlier view model is
            // not removed here.
            this.ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }
        #endregion
    }
}
