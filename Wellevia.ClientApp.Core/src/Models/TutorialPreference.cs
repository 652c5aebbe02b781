using Wellevia.ClientApp.Core.Services.Tutorials;

namespace Wellevia.ClientApp.Core.Models
{
    /// <summary>
    /// Links a tutorial id with the area it belongs to.
    /// </summary>
    public class TutorialPreference
    {
        public string Id
        {
            get;
            set;
        }

        public TutorialArea TutorialArea
        {
            get;
            set;
        }

        /// <summary>
        /// When this device recorded the tutorial as viewed.
        /// </summary>
        public System.DateTime TutorialSyncDate
        {
            get;
            set;
        }
    }
}
