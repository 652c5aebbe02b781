/*
 * Keeps the search screen's filter flags in step with the search option and the filter service's
 * current filter, and wires the help, filter-selection and clear-filter commands. Prepare sets the
 * option to Title. Both that setter and every FilterChanged event lead into InvalidateFields,
 * which recomputes the flags and raises change notifications for three of them. The constructor
 * creates the title and free-text child searches and refreshes their offline states on each
 * connectivity change.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Plugin.Connectivity;
using Wellevia.ClientApp.Core.Navigation;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Tutorials;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.Platform.Contracts;

namespace Wellevia.ClientApp.Core.ViewModels {
    /// <summary>
    /// Drives the external search screen: filter flags derived from the search option and the
    /// selected protocols, the tutorial popup, and connectivity handling.
    /// </summary>
    public class SearchExViewModel : AppViewModel {

        /// <summary>
        /// Its FilterChanged event and GetCurrentFilter feed InvalidateFields, and its Reset is
        /// what ClearFiltersCommand calls.
        /// </summary>
        private readonly ISearchFiltersService _searchFiltersService;
        private readonly ITutorialPopupService _tutorialPopupService;

        private bool _isHelpVisible;

        /// <summary>
        /// Null until Prepare or the Option setter assigns it, and InvalidateFields throws while it
        /// is null.
        /// </summary>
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
            get => _option;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _option = value;
                // Runs on every assignment, even when the value is unchanged, so the flags are
                // recomputed against whatever filter is current at that moment.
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
            get => _isHelpVisible;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetProperty(ref _isHelpVisible, value);
        }

        #endregion

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SearchExViewModel(
            IMvxNavigationService navigationService,
            ISearchFiltersService searchFiltersService,
            ITutorialPopupService tutorialPopupService)
            : base(navigationService, TabType.Search)
        {
            _searchFiltersService = searchFiltersService;
            _tutorialPopupService = tutorialPopupService;
            // Prepare has to set Option before a filter change arrives, because this handler runs
            // InvalidateFields, which throws while the option is null.
            _searchFiltersService.FilterChanged += (sender, e) => OnCurrentFilterChanged();

            TitleSearch = new TitleSearchViewModel();
            FreeTextSearch = new FreeTextSearchViewModel();
            // The searches' offline notices follow the network.
            CrossConnectivity.Current.ConnectivityChanged += (sender, e) =>
            {
                // The returned tasks are discarded, so the handler does not wait for either
                // refresh and their exceptions are not observed here.
                _ = TitleSearch.OfflineStateViewModel.UpdateStatusIfOnlineAsync();
                _ = FreeTextSearch.OfflineStateViewModel.UpdateStatusIfOnlineAsync();
            };

            HelpCommand = new MvvmCross.Commands.MvxAsyncCommand(() => _tutorialPopupService.ShowTutorialPopupAsync(TutorialArea.Search));
            // Opens filter selection; this view model updates its flags only when the filter
            // service raises FilterChanged.
            FilterOptionsCommand = new MvvmCross.Commands.MvxAsyncCommand(() => _navigationService.Navigate<FilterSelectionViewModel>());
            ClearFiltersCommand = new MvvmCross.Commands.MvxAsyncCommand(() =>
            {
                // The command completes synchronously, and the flags change only if the service
                // then raises FilterChanged.
                _searchFiltersService.Reset();
                return Task.CompletedTask;
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Prepare(NavLink parameter)
        {
            base.Prepare(parameter);
            // Assigning the property rather than the field runs InvalidateFields, so the flags are
            // valid once Prepare returns; with Title, IsFilteringAvailable becomes true.
            Option = SearchOption.Title;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Usage", "VSTHRD100:Avoid async void methods", Justification = "<Pending>")]
        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            // Async void, so an exception after the await is not observed by the caller.
            await _tutorialPopupService.ShowTutorialPopupAsync(TutorialArea.Search);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnCurrentFilterChanged()
        {
            // Virtual so a subclass can add its own reaction to filter changes; the base only
            // recomputes the flags.
            InvalidateFields();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InvalidateFields()
        {
            // All flags below read the option, so a null option is rejected before any flag is
            // assigned.
            if (_option == null)
                throw new ArgumentException("Cannot show search without specifying the options");

            // Whether the current filter has any items decides which of the two filter flags can
            // be true.
            var hasSelectedFilter = _searchFiltersService.GetCurrentFilter().HasAnyItems;

            // Always false here, whatever the option says.
            IsContextMenuAvailable = false;
            // Only the Title option enables filtering; e.g. Title with a selected filter gives
            // Selected true and Unselected false, while any other option leaves all three flags
            // false.
            IsFilteringAvailable = _option == SearchOption.Title;

            // The two flags are mutually exclusive and both false when browsing is off; e.g.
            // Browse true with no selected protocol gives Selected false, Unselected true.
            IsFilterSelectedAndAvailable = hasSelectedFilter && IsFilteringAvailable;
            IsFilterUnselectedAndAvailable = !hasSelectedFilter && IsFilteringAvailable;

            // The filter buttons follow the flags.
            RaisePropertyChanged(nameof(IsFilteringAvailable));
            RaisePropertyChanged(nameof(IsFilterSelectedAndAvailable));
            RaisePropertyChanged(nameof(IsFilterUnselectedAndAvailable));
        }
    }
}
