using System;
using System.Threading.Tasks;

using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Search;

using MvvmCross.Navigation;

using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Search;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    /// <summary>
    /// Defines the <see cref="ViewFilterPresetsCommand" />.
    /// </summary>
    public class ViewFilterPresetsCommand
    {
        private readonly IMvxNavigationService _navigationService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewFilterPresetsCommand"/> class.
        /// </summary>
        /// <param name="navigationService">The navigationService<see cref="IMvxNavigationService"/>.</param>
        public ViewFilterPresetsCommand(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        /// <summary>
        /// The Execute.
        /// </summary>
        /// <param name="link">The link<see cref="LinkModel"/>.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task Execute(LinkModel link)
        {
            // The saved filter presets are listed on their own screen.
            await _navigationService.Navigate<SavedFiltersViewModel>();

        }
    }
}
