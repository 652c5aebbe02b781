using System.Runtime.CompilerServices;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Platform;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Core.Services.Settings;

namespace Wellevia.ClientApp.Core.Services.MyLibrary
{
    /// <summary>
    /// Builds the personal library menu entries from the user profile and UI settings.
    /// </summary>
    public class MyLibraryMenuItemProvider : IMyLibraryMenuItemProvider
    {
        private readonly IMvxNavigationService _mvxNavigationService;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IUISettingsAccessorService _uiSettingsAccessorService;

        /// <summary>
        /// These constructors keep NoInlining, as every member in these services does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MyLibraryMenuItemProvider(
            IMvxNavigationService mvxNavigationService,
            IUserProfileManager userProfileManager,
            IUISettingsAccessorService uiSettingsAccessorService)
        {
            _mvxNavigationService = mvxNavigationService;
            _userProfileManager = userProfileManager;
            _uiSettingsAccessorService = uiSettingsAccessorService;
        }
    }
}
