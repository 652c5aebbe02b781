using System;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;

namespace Wellevia.ClientApp.Core.Utils
{
    public class RecentSearchesAggregator
    {
        /// <summary>
        /// At most ten recent searches are kept.
        /// </summary>
        const int MaxRecent = 10;

        private readonly IUserProfileManager _userProfileManager;
        private readonly Action<string> _searchAction;

        /// <summary>
        /// searchAction is invoked with the term when a recent search is selected.
        /// </summary>
        public RecentSearchesAggregator(IUserProfileManager userProfileManager, Action<string> searchAction)
        {
            _userProfileManager = userProfileManager;
            _searchAction = searchAction;
        }

        public MvxObservableCollection<SearchRecentModel> RecentSearches { get; } = new MvxObservableCollection<SearchRecentModel>();

        public void Load()
        {
        }

        public void FixRecents()
        {
        }

        /// <summary>
        /// Adds the term to the recent searches, capped at MaxRecent.
        /// </summary>
        public void AddSearchTermToRecent(string searchTerm)
        {
        }

        private void RefreshRecentSearchesInProfile()
        {
        }

        private void OnRecentSearchSelected(string x)
        {
        }
    }
}
