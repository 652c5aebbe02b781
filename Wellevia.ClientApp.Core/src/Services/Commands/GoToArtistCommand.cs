/*
 * Goes to an artist's page from an edition link, first fetching the edition through the platform
 * invoker and then navigating with its artist's id.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Platform.Contracts.Content;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    public class GoToArtistCommand
    {
        private readonly IMvxNavigationService _mvxNavigationService;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GoToArtistCommand(IMvxNavigationService mvxNavigationService)
        {
            _mvxNavigationService = mvxNavigationService;
        }

        /// <summary>
        /// Opens the page of the artist of the linked edition.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task Execute(LinkModel link)
        {
            // The edition API invoker is resolved from the container on each call, not injected; a
            // null link fails once the lambda reads ResourceRef.
            var edition = await Mvx.IoCProvider.Resolve<IPlatformInvoke<IEditionApi>>().Invoke(api => api.Get(link.ResourceRef));
            // A missing edition, artist or artist id ends the command without navigation, and the
            // caller gets no sign of it.
            if (edition?.Artist?.Id != null)
                await _mvxNavigationService.NavigateToLink(new ArtistNavLink(edition.Artist.Id));
        }
    }
}
