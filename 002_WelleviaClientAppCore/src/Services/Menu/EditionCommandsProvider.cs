using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public class EditionCommandsProvider : CommonCommandsProvider
    {
        private object _parameter;

        /// <summary>
        /// The parameter is stored as given, with no null check or type check.
        /// </summary>
        public EditionCommandsProvider(object paramater) : base()
        {
            _parameter = paramater;

        }
    }
}
