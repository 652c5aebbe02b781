using Wellevia.ClientApp.Core.Resources;

namespace Wellevia.ClientApp.Mac.Helpers
{
    /// <summary>
    /// Texts looked up by their resource key.
    /// </summary>
    public static class LocalizationExtensions
    {
        /// <summary>
        /// The app's text for the key in the current language; the key itself when there is none.
        /// </summary>
        public static string Translate(this string key)
        {
            return AppResource.ResourceManager.GetString(key) ?? key;
        }
    }
}
