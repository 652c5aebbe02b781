/*
 * Shows every region libphonenumber supports as a pickable country code, sorted by localized name,
 * and narrows the shown list as the user types. The constructor builds a deferred query that wraps
 * each region in a row model whose command records the pick and closes the popup with it as the
 * result. PopulateItems runs that query and filters it off the UI thread, then swaps the results
 * into Items on the main thread. Each change to SearchFilter schedules a new pass after 600 ms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.PhoneVerification;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Utils;
using PhoneNumbers;

namespace Wellevia.ClientApp.Core.ViewModels.PhoneVerification
{
    public class CountryCodeListViewModel : BasePopupViewModel, IMvxViewModelResult<CountryPhoneInfo>
    {
        private string _searchFilter;
        private CancellationTokenSource _cancellationTokenSource;
        private readonly IEnumerable<CountryPhoneInfoModel> _nonfilteredItems;

        public CountryCodeListViewModel(ICountryIsoToLocalizedNameService isoToLocalizedNameService, IMvxNavigationService navigationService)
        {
            Items = new MvxObservableCollectionEx<CountryPhoneInfoModel>();

            ClearFilterCommand = new MvxCommand(() => SearchFilter = string.Empty);

            // The query is lazy, so each PopulateItems pass enumerates it again and builds new
            // rows and commands.
            _nonfilteredItems = PhoneNumberUtil.GetInstance().GetSupportedRegions()
                .Select(iso => new CountryPhoneInfo(isoToLocalizedNameService, iso, PhoneNumberUtil.GetInstance().GetCountryCodeForRegion(iso)))
                .Select(info => new CountryPhoneInfoModel(info, new MvxAsyncCommand(() =>
                {
                    SelectedCountryPhoneInfo = info;
                    return navigationService.Close<CountryPhoneInfo>(this, info);
                }), isoToLocalizedNameService))
                .OrderBy(item => item.LocalizedName);

            // The first pass runs before any token source exists, so the cancellation checks are
            // skipped and the full list is shown.
            _ = Task.Run(() => PopulateItems());
        }

        public IMvxCommand ClearFilterCommand { get; }

        public string HeaderTitleText => "COUNTRY CODE";

        public string SearchFilter
        {
            get => _searchFilter;
            set
            {
                // Each change makes a new token source, and PopulateItems checks whichever one the
                // field holds when it runs.
                _cancellationTokenSource?.Cancel();
                _cancellationTokenSource = new CancellationTokenSource();
                _searchFilter = value;
                RaisePropertyChanged(nameof(SearchFilter));
                Task.Delay(600).ContinueWith(_ => PopulateItems());
            }
        }

        public CountryPhoneInfo SelectedCountryPhoneInfo { get; private set; }

        public MvxObservableCollectionEx<CountryPhoneInfoModel> Items { get; }

        private void PopulateItems()
        {
            try
            {
                _cancellationTokenSource?.Token.ThrowIfCancellationRequested();

                // A blank or whitespace-only filter keeps everything. Otherwise the filter is
                // escaped so it matches literally, against the code's digits or against the name
                // ignoring case. For example, a filter of 44 keeps codes 44 and 244.
                var filteredPhoneCodes = string.IsNullOrWhiteSpace(SearchFilter)
                    ? _nonfilteredItems.ToList()
                    : _nonfilteredItems
                        .Select(item =>
                        {
                            var digitMatches = Regex.Matches(item.PhoneCode.ToString(), Regex.Escape(SearchFilter));
                            var wordMatches = Regex.Matches(item.LocalizedName, Regex.Escape(SearchFilter), RegexOptions.IgnoreCase);

                            return new { digitMatches, wordMatches, x = item };
                        })
                        .Where(item => item.wordMatches.Count > 0 || item.digitMatches.Count > 0)
                        .Select(item => item.x)
                        .ToList();

                _cancellationTokenSource?.Token.ThrowIfCancellationRequested();

                // Items is a bound collection, so it is cleared and refilled on the main thread.
                MvxMainThreadDispatcher.Instance.RequestMainThreadAction(() =>
                {
                    Items.Clear();
                    Items.AddRange(filteredPhoneCodes);
                });
            }
            catch (OperationCanceledException)
            {
                LogDebug(nameof(PopulateItems), "Filtering was canceled");
            }
        }
    }
}
