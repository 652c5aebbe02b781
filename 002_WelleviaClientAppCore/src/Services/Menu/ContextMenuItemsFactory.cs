using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Resources.Fonts;
using Wellevia.ClientApp.Core.Resources.Fonts.Helpers;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Enumerations;
using Wellevia.ClientApp.Core.Services.Settings;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    /// <summary>
    /// Both services are stored at construction and are the only state this type holds.
    /// </summary>
    public class ContextMenuItemsFactory : IContextMenuItemsFactory
    {
        private readonly ILibraryService _libraryService;
        private readonly IUserProfileManager _userProfileManager;

        public ContextMenuItemsFactory(ILibraryService libraryService, IUserProfileManager userProfileManager)
        {
            _libraryService = libraryService;
            _userProfileManager = userProfileManager;
        }
    }
}
