/*
 * Fetches tutorials per area from the platform API, leaves out those the preference manager
 * already records as viewed, sorts them by display order, and caches the result per area in a
 * concurrent dictionary. Later requests for an area are served from that cache until SetViewed
 * changes it. For the AppFeature area, SetViewed drops the whole cached entry, so the next request
 * fetches again. For other areas, SetViewed removes only the viewed tutorial from the cached list.
 * For AppFeature, a fetch also removes tutorials whose id contains "Event" when their stored view
 * is at least as recent as their content, and invalidates that view.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.Platform.Contracts;

namespace Wellevia.ClientApp.Core.Services.Tutorials {
    public class TutorialService : ITutorialService {
        private readonly IPlatformInvoke<ITutorialApi> _tutorialApi;
        private readonly ITutorialPlatformService _tutorialPlatformService;
        /// <summary>
        /// Holds one model per area; the same instance is handed to every caller until it is
        /// removed.
        /// </summary>
        private readonly ConcurrentDictionary<TutorialArea, TutorialAreaModel> _availableCachedTutorialAreas;
        private readonly ITutorialPreferenceManager _tutorialPreferenceManager;
        private readonly IMvxLog _log;

        public TutorialService(ITutorialPlatformService tutorialPlatformService, IPlatformInvoke<ITutorialApi> tutorialApi, ITutorialPreferenceManager tutorialPreferenceManager) {
            _tutorialPlatformService = tutorialPlatformService;
            _tutorialApi = tutorialApi;
            _tutorialPreferenceManager = tutorialPreferenceManager;
            _availableCachedTutorialAreas = new ConcurrentDictionary<TutorialArea, TutorialAreaModel>();
            _log = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<TutorialService>();
        }

        /// <inheritdoc cref="ITutorialService.SetViewed" />
        public void SetViewed(TutorialModel tutorial, TutorialArea tutorialArea) {
            _tutorialPreferenceManager.ViewTutorial(tutorial.Id, tutorialArea);
            // The view is recorded in preferences first, so a later refetch excludes it even when
            // nothing was cached.
            if (_availableCachedTutorialAreas.ContainsKey(tutorialArea)) {
                var availableCachedTutorialArea = _availableCachedTutorialAreas[tutorialArea];
                if (tutorialArea == TutorialArea.AppFeature) {
                    _availableCachedTutorialAreas.TryRemove(tutorialArea,out var _);
                } else {
                    //Build content and order for ui tutorial to control number of show
                    var updatedTutorial = availableCachedTutorialArea.Tutorials.ToList();
                    updatedTutorial.RemoveAll(x => x.Id.Equals(tutorial.Id));
                    // Tutorials is replaced with a new list on the cached model itself, so callers
                    // holding that model see the change.
                    availableCachedTutorialArea.Tutorials = updatedTutorial;
                }
            }
            _log.Info($"TutorialService SetViewed {tutorial.Id}");
        }

        /// <inheritdoc cref="ITutorialService.GetTutorialsByAreaAsync(TutorialArea, CancellationToken)" />
        public async Task<TutorialAreaModel> GetTutorialsByAreaAsync(TutorialArea tutorialArea,CancellationToken cancellationToken = default(CancellationToken)) {
            if (_availableCachedTutorialAreas.ContainsKey(tutorialArea)) {
                return _availableCachedTutorialAreas[tutorialArea];
            }

            // Preferences are read only when the area is not cached, so views recorded later reach
            // a cached area only through SetViewed.
            var viewedTutorials = _tutorialPreferenceManager.GetTutorialPreferences();
            // Already viewed keys are left out of the area.
            var excludeIds = viewedTutorials?.Select(_ => _.Id).ToList();
            // The area is sent in lower case, together with the platform and version from the
            // platform service.
            var response = await _tutorialApi.Invoke(api => api.GetByArea(tutorialArea.ToString().ToLowerInvariant(), _tutorialPlatformService.Platform, _tutorialPlatformService.Version, cancellationToken));

            //Build content and order
            response.Tutorials = response?.Tutorials?.Where(x => !excludeIds.Contains(x.Id)).OrderBy(x => x.DisplayOrder).ToList();
            if (tutorialArea == TutorialArea.AppFeature) {
                response.Tutorials  = this.CheckAndRemoveEventObseleteOnLocalDevice(response.Tutorials?.ToArray())?.ToList();
            }
            // TryAdd keeps an entry that a concurrent call for the same area added first; this
            // call still returns its own model.
            _availableCachedTutorialAreas.TryAdd(tutorialArea,response);
            return response;
        }

        /// <summary>
        /// Returns null for null input, otherwise a copy without the tutorials it decides are
        /// outdated. Only ids containing "Event" that match a stored preference are checked.
        /// </summary>
        public TutorialModel[] CheckAndRemoveEventObseleteOnLocalDevice(TutorialModel[] tutorialModels)
        {
            if (tutorialModels == null) return null;
            var returnModels = tutorialModels.ToList();
            tutorialModels?.ToList().ForEach(tutorial =>
            {
                if (string.IsNullOrEmpty(tutorial.Id)) return;
                if (!tutorial.Id.Contains("Event")) return;

                var viewedTutorials = _tutorialPreferenceManager.GetTutorialPreferences();
                var match = viewedTutorials.ToList().FirstOrDefault(_ => _.Id.Equals(tutorial.Id));
                if (match == null) return;

          
                // A missing date on either side is filled from the other. If the preference sync
                // date is day 10 and the content date is day 5, the API date is not later. The
                // preference is then invalidated and the tutorial removed. With a content date of
                // day 12, it is kept. With both dates missing, it is also kept.
                var deviceTutorialDate =  match.TutorialSyncDate != DateTime.MinValue ? match.TutorialSyncDate : tutorial.ContentUpdatedDate;
                var apiTutorialDate = tutorial.ContentUpdatedDate != DateTime.MinValue ? tutorial.ContentUpdatedDate : match.TutorialSyncDate;
                
                if (apiTutorialDate >deviceTutorialDate || apiTutorialDate == DateTime.MinValue ||
                    deviceTutorialDate == DateTime.MinValue) return;

                _tutorialPreferenceManager.InvalidateTutorial(tutorial.Id);
                returnModels.RemoveAll(_ => _.Id.Equals(tutorial.Id));
            });
            return returnModels.ToArray();
        }

        /// <inheritdoc cref="ITutorialService.IsAvailableUnviewedTutorialForArea" />
        public bool IsAvailableUnviewedTutorialForArea(List<TutorialModel> tutorials, TutorialArea tutorialArea) {
            // Compares against every preference stored for the area. The result is true when any
            // given tutorial's id is not among them, and false for a null list.
            var viewedIds = GetAvailableTutorialForArea(tutorialArea).Select(x => x.Id).ToList();
            return tutorials?.Any(tutorial => !viewedIds.Contains(tutorial.Id)) ?? false;
        }

        /// <inheritdoc cref="ITutorialService.GetAvailableTutorialForArea" />
        public List<TutorialPreference> GetAvailableTutorialForArea(TutorialArea tutorialArea) {
            // A null result from the preference manager becomes an empty list, so callers can
            // enumerate without a null check.
            return _tutorialPreferenceManager.GetListForTutorialArea(tutorialArea) ?? new List<TutorialPreference>();
        }
    }
}
