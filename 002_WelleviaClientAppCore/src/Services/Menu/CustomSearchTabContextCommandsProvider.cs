using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.Services.Connectivity;
using Wellevia.ClientApp.Core.Services.VoiceAndListenCore;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Enumerations;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    /// <summary>
    /// This type is returned by CommandsProviderFactory for the CustomSearchTabItem type.
    /// </summary>
    public class CustomSearchTabContextCommandsProvider : ICommandsProvider
    {
    }   
}
