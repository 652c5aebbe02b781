/*
 * Keeps the tutorials the user has viewed as a JSON array under a single key in the app settings.
 * Each read deserializes a new list and each change writes the whole list back. Editing a list
 * returned by GetTutorialPreferences stores nothing until that list is passed back through
 * SavePreferences. ViewTutorial replaces any entry with the same key and area by one stamped with
 * the current UTC time. InvalidateTutorial drops a key from every area.
 */
using MvvmCross;
using MvvmCross.Logging;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.Tutorials;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wellevia.ClientApp.Core.Services
{
    public class TutorialPreferenceManagerService : ITutorialPreferenceManager
    {
        private const string TutorialPreferenceKey = "TutorialPreferenceData";
        private readonly IMvxLog _log;
        private readonly string TutorialPreferenceDefault;

        public TutorialPreferenceManagerService(IMvxLog log)
        {
            // The serialized empty list is returned when nothing is stored yet, and it is written
            // back when serializing fails.
            TutorialPreferenceDefault = JsonConvert.SerializeObject(new List<TutorialPreference>());
            _log = log;
        }

        private static ISettings AppSettings => CrossSettings.Current;

        private List<TutorialPreference> TutorialPreferenceData
        {
            get
            {
                // A stored value that cannot be read gives an empty list.
                try
                {
                    var data = AppSettings.GetValueOrDefault(TutorialPreferenceKey, TutorialPreferenceDefault);
                    // DeserializeObject returns null when the stored JSON is the literal null, so
                    // that case also gives an empty list.
                    return JsonConvert.DeserializeObject<List<TutorialPreference>>(data) ?? new List<TutorialPreference>();
                }
                catch (Exception ex)
                {
                    _log.Error($"Error deserializing data: {ex.GetType()}, exception msg({ex.Message})");
                    return new List<TutorialPreference>();
                }
            }
            set
            {
                try
                {
                    var data = JsonConvert.SerializeObject(value);
                    AppSettings.AddOrUpdateValue(TutorialPreferenceKey, data);
                }
                catch (Exception ex)
                {
                    _log.Error($"Error serializing data: {ex.GetType()}, exception msg({ex.Message}), " +
                               $"stackTrace: {ex.StackTrace}, {Environment.NewLine}");
                    // A failed write replaces the stored data with the empty list, so the
                    // preferences stored before the failure are lost.
                    AppSettings.AddOrUpdateValue(TutorialPreferenceKey, TutorialPreferenceDefault);
                }
            }
        }

        public void SavePreferences(List<TutorialPreference> tutorialPreferences)
        {
            // A null or empty list is logged and ignored, so this method cannot clear the stored
            // preferences.
            if (tutorialPreferences == null || tutorialPreferences.Count == 0)
            {
                _log.Error("No tutorial preferences to save in tutorial preferences", "UserHintPreferenceManagerService");
                return;
            }

            TutorialPreferenceData = tutorialPreferences;
        }

        public List<TutorialPreference> GetTutorialPreferences()
        {
            return TutorialPreferenceData;
        }

        public void ViewTutorial(string tutorialKey, TutorialArea tutorialArea)
        {
            var preferences = TutorialPreferenceData;
            // Removing before adding keeps at most one entry per key and area, and the new entry
            // goes at the end of the list.
            preferences.RemoveAll(x => x.Id == tutorialKey && x.TutorialArea == tutorialArea);
            preferences.Add(new TutorialPreference { Id = tutorialKey, TutorialArea = tutorialArea, TutorialSyncDate = DateTime.UtcNow });
            TutorialPreferenceData = preferences;
        }

        public void InvalidateTutorial(string tutorialKey)
        {
            var preferences = TutorialPreferenceData;
            // Matches on the key alone, so entries for that key are removed from every area.
            preferences.RemoveAll(x => x.Id == tutorialKey);
            TutorialPreferenceData = preferences;
        }

        public List<TutorialPreference> GetListForTutorialArea(TutorialArea tutorialAreaFilter)
        {
            return TutorialPreferenceData.Where(x => x.TutorialArea == tutorialAreaFilter).ToList();
        }
    }
}
