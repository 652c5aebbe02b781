using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Tutorials;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Core.Services.Extensions;
using Wellevia.ClientApp.Core.Strings;
using Wellevia.ClientApp.Core.Translation;
using Wellevia.Platform.Contracts;

namespace Wellevia.ClientApp.Core.ViewModels {
    /// <summary>
    /// Drives the external search screen: filter flags derived from the search option and the
    /// selected protocols, the tutorial popup, and connectivity handling.
    /// </summary>
    public class SearchExViewModel : AppViewModel {

        private readonly ISearchFiltersService _searchFiltersService;
        private readonly ITutorialPopupService _tutorialPopupService;

        private bool _isHelpVisible;

        private SearchOption _option;

        #region Properties

        #region Commands

        public MvvmCross.Commands.IMvxCommand HelpCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public MvvmCross.Commands.IMvxAsyncCommand FilterOptionsCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public MvvmCross.Commands.IMvxAsyncCommand ClearFiltersCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Setting the option recomputes every filter flag at once, so a null value throws here
        /// rather than later.
        /// </summary>
        public SearchOption Option
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _option = value;
                InvalidateFields();
            }
        }

        public bool IsContextMenuAvailable { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public bool IsFilteringAvailable { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public bool IsFilterSelectedAndAvailable { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public bool IsFilterUnselectedAndAvailable { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public TitleSearchViewModel TitleSearch { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public FreeTextSearchViewModel FreeTextSearch { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public bool IsHelpVisible {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetProperty(ref _isHelpVisible, value);
        }

        #endregion

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Prepare(NavLink parameter)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Usage", "VSTHRD100:Avoid async void methods", Justification = "<Pending>")]
        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            // Async void, so an exception after the await is not observed by the caller.
            var shouldDissmissTutorialPopup = await _tutorialPopupService.Show(
                TutorialItem.SearchExterne01,
                TutorialItem.SearchExterne02,
                TutorialItem.SearchExterne03,
                TutorialItem.SearchExterne04);

            // A true result leaves HasPopupToShow untouched; null or false clears it.
            if (shouldDissmissTutorialPopup.HasValue
                && shouldDissmissTutorialPopup.Value)
                return;

            HasPopupToShow = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnCurrentFilterChanged()
        {
            InvalidateFields();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InvalidateFields()
        {
            // All flags below read the option, so a null option is rejected before any flag is
            // assigned.
            if (_option == null)
                throw new ArgumentException("Cannot show search without specifying the options");

            var hasSelectedFilter = _searchFiltersService.HasSelectedProtocols();

            // Always false here, whatever the option says.
            IsContextMenuAvailable = false;
            IsFilteringAvailable = _option.Browse;

            // The two flags are mutually exclusive and both false when browsing is off; e.g.
            // Browse true with no selected protocol gives Selected false, Unselected true.
            IsFilterSelectedAndAvailable = hasSelectedFilter && IsFilteringAvailable;
            IsFilterUnselectedAndAvailable = !hasSelectedFilter && IsFilteringAvailable;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Usage", "VSTHRD100:Avoid async void methods", Justification = "<Pending>")]
        private async void CheckConnectivity()
        {
            // Offered to the connectivity check as the help action; it always returns false,
            // whether or not the user chose to open the help popup.
            var helpFn = new Func<Task<bool>>(async () =>
            {
                var options = new AlertOkCancelOptions
                {
                    Title = Resource._System_LblAlert,
                    Message = Resource.Lbl_Connectivity_Help,
                    OkButton = Resource._System_LblYes
                };
                var tillClosed = await DialogService.AlertAsync(options);
                if (tillClosed == AlertOkCancelResult.Ok)
                {
                    HelpPopup(HelpTutorialItem.WifiOnly);
                }
                return false;
            });

            try
            {
                // The null result returns early without hiding the loading dialog or changing
                // IsAuthorized.
                var shouldRetry = await ConnectivityService.EnsureConnectivity(3, 2, helpFn);

                if (shouldRetry == null)
                    return;

                // A false result also re-runs the appearing logic; true only hides the dialog and
                // resets the flags.
                if (!shouldRetry.Value)
                {
                    // ConfigureAwait(false) means the property setters after it may run off the UI
                    // thread.
                    await LoadingDialogService.HideAsync().ConfigureAwait(false);
                    IsAuthorized = true;
                    HasPopupToShow = false;
                    ViewModelAppearing();
                    return;
                }

                await LoadingDialogService.HideAsync().ConfigureAwait(false);
                IsAuthorized = true;
                HasPopupToShow = false;
            }
            catch (Exception)
            {
                await LoadingDialogService.HideAsync().ConfigureAwait(false);
                IsAuthorized = true;
                HasPopupToShow = false;
            }
        }
    }
}
