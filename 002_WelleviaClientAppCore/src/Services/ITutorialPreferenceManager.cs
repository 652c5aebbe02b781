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
    }
}
