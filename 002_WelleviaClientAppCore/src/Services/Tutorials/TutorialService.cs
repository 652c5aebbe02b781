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
        /// Per-area cache; after the first fetch an area is served from here until SetViewed
        /// removes it or its items.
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
            _tutorialPreferenceManager.ViewTutorial(tutorial.Key);
            if (_availableCachedTutorialAreas.ContainsKey(tutorialArea)) {
                var availableCachedTutorialArea = _availableCachedTutorialAreas[tutorialArea];
                // An AppFeature area is dropped whole so the next request fetches it again; other
                // areas only lose the viewed item.
                if (tutorialArea == TutorialArea.AppFeature) {
                    _availableCachedTutorialAreas.TryRemove(tutorialArea,out var _);
                } else {
                    //Build content and order for ui tutorial to control number of show
                    var updatedTutorial = availableCachedTutorialArea.Items.ToList();
                    updatedTutorial.RemoveAll(x => x.Key.Equals(tutorial.Key));
                    // Items is replaced with a new array on the cached model itself, so callers
                    // holding that model see the change.
                    availableCachedTutorialArea.Items = updatedTutorial.ToArray();
                }
            }
            _log.Info($"TutorialService SetViewed {tutorial.Key}");
        }

        /// <inheritdoc cref="ITutorialService.GetAvailableTutorialAreaAsync(TutorialArea, CancellationToken)" />
        public async Task<TutorialAreaModel> GetAvailableTutorialAreaAsync(TutorialArea tutorialArea,CancellationToken cancellationToken = default(CancellationToken)) {
            if (_availableCachedTutorialAreas.ContainsKey(tutorialArea)) {
                return _availableCachedTutorialAreas[tutorialArea];
            }

            var viewedTutorials = _tutorialPreferenceManager.GetTutorialPreferences();
            // Already viewed keys are sent so the server leaves them out.
            var excludeIds = viewedTutorials?.Select(_ => _.TutorialKey).ToList();
            var builder = new TutorialMessageBuilder(tutorialArea, null, excludeIds);
            var response = await _tutorialApi.Invoke(api => api.GetNextTutorialAsync(builder.Build(), cancellationToken));

            //Build content and order
            response?.Items?.ToList().ForEach(item => {
                ContentModel content = null;
                content = response.Contents.Where(x => x.Id.Equals(item.Id)).OrderByDescending(x => x.DateCreated)
                    .FirstOrDefault();
                // Items without matching content get order -1 and so sort before all ordered
                // items.
                item.ContentOrder = content?.Order ?? -1;
            });
            response.Items = response?.Items?.OrderBy(x => x.ContentOrder).ToArray();
            if (tutorialArea == TutorialArea.AppFeature) {
                // Only AppFeature items go through the local check for event tutorials.
                response.Items  = this.CheckAndRemoveEventObseleteOnLocalDevice(response.Items);
            }
            await _tutorialPlatformService.AddMissingSupportingContentAsync(cancellationToken,response);
            // TryAdd keeps the first model if two calls fetch the same area at once; the second
            // caller still gets its own copy.
            _availableCachedTutorialAreas.TryAdd(tutorialArea,response);
            return response;
        }

        public TutorialModel[] CheckAndRemoveEventObseleteOnLocalDevice(TutorialModel[] tutorialModels)
        {
            if (tutorialModels == null) return null;
            var returnModels = tutorialModels.ToList();
            tutorialModels?.ToList().ForEach(tutorial =>
            {
                if (string.IsNullOrEmpty(tutorial.Key)) return;
                // Only keys containing "Event" are checked; the match is case-sensitive.
                if (!tutorial.Key.Contains("Event")) return;

                var viewedTutorials = _tutorialPreferenceManager.GetTutorialPreferences();
                var match = viewedTutorials.ToList().FirstOrDefault(_ => _.TutorialKey.Equals(tutorial.Key));
                if (match == null) return;

          
                // Each date falls back to the other when unset, so a single known date compares
                // equal to itself and the tutorial is removed.
                var deviceTutorialDate =  match.TutorialSyncDate != DateTime.MinValue ? match.TutorialSyncDate : tutorial.ContentUpdatedDate;
                var apiTutorialDate = tutorial.ContentUpdatedDate != DateTime.MinValue ? tutorial.ContentUpdatedDate : match.TutorialSyncDate;
                
                // Kept when the server content is newer than the device record, or when both dates
                // are unset.
                if (apiTutorialDate >deviceTutorialDate || apiTutorialDate == DateTime.MinValue ||
                    deviceTutorialDate == DateTime.MinValue) return;

                // Clears the stored view record and drops the tutorial from this result.
                _tutorialPreferenceManager.InvalidateTutorial(tutorial.Key);
                returnModels.RemoveAll(_ => _.Key.Equals(tutorial.Key));
            });
            return returnModels.ToArray();
        }
    }
}
