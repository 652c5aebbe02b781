using System.Collections.Generic;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.Tutorials;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Per-area tutorial preferences, read and saved as whole lists.
    /// </summary>
    public interface ITutorialPreferenceManager
    {
        List<TutorialPreference> GetListForTutorialArea(TutorialArea tutorialAreaFilter);

        /// <summary>
        /// Saves the list passed in as given.
        /// </summary>
        void SavePreferences(List<TutorialPreference> tutorialPreferences);

        /// <summary>
        /// Every stored preference, of all areas.
        /// </summary>
        List<TutorialPreference> GetTutorialPreferences();

        /// <summary>
        /// Records the tutorial as viewed in its area on this device.
        /// </summary>
        void ViewTutorial(string tutorialKey, TutorialArea tutorialArea);

        /// <summary>
        /// Forgets that the tutorial was viewed.
        /// </summary>
        void InvalidateTutorial(string tutorialKey);
    }
}
