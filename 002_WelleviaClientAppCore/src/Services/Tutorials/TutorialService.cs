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
            // The viewed tutorial is added to the stored preferences of every area, which are
            // saved back as one list.
            var preferences = Enum.GetValues(typeof(TutorialArea)).Cast<TutorialArea>()
                .SelectMany(area => _tutorialPreferenceManager.GetListForTutorialArea(area) ?? new List<TutorialPreference>())
                .ToList();
            if (!preferences.Any(x => x.Id == tutorial.Id && x.TutorialArea == tutorialArea))
                preferences.Add(new TutorialPreference { Id = tutorial.Id, TutorialArea = tutorialArea });
            _tutorialPreferenceManager.SavePreferences(preferences);
            if (_availableCachedTutorialAreas.ContainsKey(tutorialArea)) {
                var availableCachedTutorialArea = _availableCachedTutorialAreas[tutorialArea];
                //Build content and order for ui tutorial to control number of show
                var updatedTutorial = availableCachedTutorialArea.Tutorials?.ToList() ?? new List<TutorialModel>();
                updatedTutorial.RemoveAll(x => x.Id.Equals(tutorial.Id));
                // Tutorials is replaced with a new list on the cached model itself, so callers
                // holding that model see the change.
                availableCachedTutorialArea.Tutorials = updatedTutorial;
            }
            _log.Info($"TutorialService SetViewed {tutorial.Id}");
        }

        /// <inheritdoc cref="ITutorialService.GetTutorialsByAreaAsync(TutorialArea, CancellationToken)" />
        public async Task<TutorialAreaModel> GetTutorialsByAreaAsync(TutorialArea tutorialArea,CancellationToken cancellationToken = default(CancellationToken)) {
            if (_availableCachedTutorialAreas.ContainsKey(tutorialArea)) {
                return _availableCachedTutorialAreas[tutorialArea];
            }

            var viewedTutorials = GetAvailableTutorialForArea(tutorialArea);
            // Already viewed tutorials are left out of the area.
            var excludeIds = viewedTutorials?.Select(_ => _.Id).ToList() ?? new List<string>();
            var platform = _tutorialPlatformService.Platform;
            var version = _tutorialPlatformService.Version;
            var response = await _tutorialApi.Invoke(api => api.GetByArea(tutorialArea.ToString().ToLowerInvariant(), platform, version, cancellationToken));
            if (response == null)
                return null;

            //Build content and order
            response.Tutorials = response.Tutorials?
                .Where(item => item.IsActive && !excludeIds.Contains(item.Id))
                .OrderBy(x => x.DisplayOrder).ToList() ?? new List<TutorialModel>();
            // TryAdd keeps the first model if two calls fetch the same area at once; the second
            // caller still gets its own copy.
            _availableCachedTutorialAreas.TryAdd(tutorialArea,response);
            return response;
        }

        /// <inheritdoc cref="ITutorialService.IsAvailableUnviewedTutorialForArea" />
        public bool IsAvailableUnviewedTutorialForArea(List<TutorialModel> tutorials, TutorialArea tutorialArea) {
            var viewedIds = GetAvailableTutorialForArea(tutorialArea).Select(x => x.Id).ToList();
            return tutorials?.Any(tutorial => !viewedIds.Contains(tutorial.Id)) ?? false;
        }

        /// <inheritdoc cref="ITutorialService.GetAvailableTutorialForArea" />
        public List<TutorialPreference> GetAvailableTutorialForArea(TutorialArea tutorialArea) {
            return _tutorialPreferenceManager.GetListForTutorialArea(tutorialArea) ?? new List<TutorialPreference>();
        }
    }
}
