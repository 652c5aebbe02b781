/*
 * Keeps the recent search terms shown to the user in step with the user profile. Load rebuilds the
 * list from the profile as persisted entries. AddSearchTermToRecent puts new, unpersisted entries
 * at the top. FixRecents marks every entry persisted and writes the whole list back. Each entry
 * carries a delete command and a selection callback that forwards its term to the search action
 * given to the constructor.
 */
using System;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;

namespace Wellevia.ClientApp.Core.Utils
{
    public class RecentSearchesAggregator
    {
        /// <summary>
        /// Caps both the loaded list and the list after each addition.
        /// </summary>
        const int MaxRecent = 10;

        private readonly IUserProfileManager _userProfileManager;
        private readonly Action<string> _searchAction;

        public RecentSearchesAggregator(IUserProfileManager userProfileManager, Action<string> searchAction)
        {
            _userProfileManager = userProfileManager;
            _searchAction = searchAction;
        }

        public MvxObservableCollection<SearchRecentModel> RecentSearches { get; } = new MvxObservableCollection<SearchRecentModel>();

        /// <summary>
        /// Fills RecentSearches with the terms stored in the profile, newest first.
        /// </summary>
        public void Load()
        {
            RecentSearches.Clear();
            // A missing profile or a missing term list leaves the collection empty.
            var terms = _userProfileManager.Profile?.RecentSearches;
            if (terms == null)
                return;
            foreach (var term in terms.Take(MaxRecent))
                RecentSearches.Add(CreateRecent(term, true));
        }

        /// <summary>
        /// Stores the terms added since the last load in the profile.
        /// </summary>
        public void FixRecents()
        {
            // Skips the profile write when nothing has been added since the last load or fix.
            if (RecentSearches.All(x => x.Persisted))
                return;
            foreach (var recent in RecentSearches)
                recent.Persisted = true;
            // Sends the terms in display order, so the profile holds at most MaxRecent terms,
            // newest first.
            RefreshRecentSearchesInProfile();
        }

        public void AddSearchTermToRecent(string searchTerm)
        {
            if (string.IsNullOrWhiteSpace(searchTerm))
                return;
            // Trimmed before comparing, so " cats " and "Cats" count as the same term, and the
            // newest spelling takes the top slot.
            var term = searchTerm.Trim();
            // A repeated term moves to the top instead of appearing twice.
            var existing = RecentSearches.FirstOrDefault(x => string.Equals(x.SearchTerm, term, StringComparison.OrdinalIgnoreCase));
            if (existing != null)
                RecentSearches.Remove(existing);
            RecentSearches.Insert(0, CreateRecent(term, false));
            // With ten entries, inserting an eleventh makes Count 11, and this loop removes index
            // 10, the oldest.
            while (RecentSearches.Count > MaxRecent)
                RecentSearches.RemoveAt(RecentSearches.Count - 1);
        }

        private SearchRecentModel CreateRecent(string term, bool persisted)
        {
            return new SearchRecentModel(term, OnRecentSearchSelected)
            {
                Persisted = persisted,
                DeleteCommand = new MvxCommand<SearchRecentModel>(RemoveRecent)
            };
        }

        /// <summary>
        /// Drops the recent search; a stored one is also removed from the profile.
        /// </summary>
        private void RemoveRecent(SearchRecentModel recent)
        {
            // Stops when the item was not in the list or was never stored. Otherwise the profile
            // is rewritten with only the remaining persisted terms, so unpersisted terms stay out
            // of it.
            if (recent == null || !RecentSearches.Remove(recent) || !recent.Persisted)
                return;
            _userProfileManager.UpdateProfile(RecentSearches.Where(x => x.Persisted).Select(x => x.SearchTerm).ToList());
        }

        private void RefreshRecentSearchesInProfile()
        {
            _userProfileManager.UpdateProfile(RecentSearches.Select(x => x.SearchTerm).ToList());
        }

        private void OnRecentSearchSelected(string x)
        {
            _searchAction?.Invoke(x);
        }
    }
}
