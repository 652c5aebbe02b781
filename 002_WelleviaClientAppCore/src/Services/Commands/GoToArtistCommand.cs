using System.Runtime.CompilerServices;
using MvvmCross.Navigation;
using Wellevia.Platform.Contracts.Content;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    /// <summary>
    /// Opens an artist page through MvvmCross navigation.
    /// </summary>
    public class GoToArtistCommand
    {
        private readonly IMvxNavigationService _mvxNavigationService;

        /// <summary>
        /// The navigation service is stored as given, with no null check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GoToArtistCommand(IMvxNavigationService mvxNavigationService)
        {
            _mvxNavigationService = mvxNavigationService;
        }
    }
}
