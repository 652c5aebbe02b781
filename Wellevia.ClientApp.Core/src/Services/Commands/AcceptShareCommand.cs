using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.ApiClient.Extensions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Platform.Contracts;
using Wellevia.Shared;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    /// <summary>
    /// Holds the user-profile platform client used to accept a share.
    /// </summary>
    public class AcceptShareCommand
    {
        private readonly IPlatformInvoke<IUserProfileApi> _userProfilePlatform;

        /// <summary>
        /// NoInlining keeps this constructor as its own frame in stack traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AcceptShareCommand(IPlatformInvoke<IUserProfileApi> userProfilePlatform)
        {
            _userProfilePlatform = userProfilePlatform;
        }

        /// <summary>
        /// Accepts the share of a shared link for the signed-in user and shows the music shared
        /// with them, which lists it; a link the server takes for no share shows the invalid-link
        /// message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> Execute(string link)
        {
            var accepted = await _userProfilePlatform.RunAsync(api => api.Accept(new ShareLinkModel { Link = link }));
            if (accepted.Error != null)
            {
                // An error the dialogs have no case for, such as a share not found, shows the
                // invalid-link message.
                var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
                if (!await accepted.Error.ShowDialogAsync(dialogService, AppResource.InvalidShareLink))
                    await dialogService.ShowError(AppResource.InvalidShareLink);
                return false;
            }

            var userId = Mvx.IoCProvider.Resolve<IUserProfileManager>().Profile?.UserId;
            return await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<SharedMusicViewModel, NavLink>(new NavLink(userId, LinkType.SharedMusic));
        }
    }
}
