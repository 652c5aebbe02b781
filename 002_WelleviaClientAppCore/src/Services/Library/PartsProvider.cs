using System.Runtime.CompilerServices;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.Services.Library
{
    /// <summary>
    /// Fetches instrument parts for editions through the edition API, with the user profile manager
    /// at hand.
    /// </summary>
    public class PartsProvider : IPartsProvider
    {
        private readonly IPlatformInvoke<IEditionApi> _editionPlatform;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IMvxLog _logger;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PartsProvider(IPlatformInvoke<IEditionApi> editionPlatform,
            IUserProfileManager userProfileManager)
        {
            _editionPlatform = editionPlatform;
            _userProfileManager = userProfileManager;
            // The logger comes from the global bootstrap, not the constructor, so
            // ClientBootstrap.LogService must be ready first.
            _logger = ClientBootstrap.LogService.GetLogFor<PartsProvider>();
        }
    }
}
