using MvvmCross;
using Wellevia.ClientApp.Core.Services;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Library
{
    /// <summary>
    /// The signed-in user's rights, as the running app knows them.
    /// </summary>
    public static class NRuntimeRights
    {
        /// <summary>
        /// Whether the user's library may be opened section by section: null while no profile is
        /// loaded, otherwise whether the profile holds a valid subscription.
        /// </summary>
        public static bool? HasLegacyLibraryRights()
        {
            if (!Mvx.IoCProvider.CanResolve<IUserProfileManager>())
                return null;
            var profileManager = Mvx.IoCProvider.Resolve<IUserProfileManager>();
            return profileManager.Profile == null ? (bool?)null : profileManager.HasValidSubscription();
        }
    }
}
