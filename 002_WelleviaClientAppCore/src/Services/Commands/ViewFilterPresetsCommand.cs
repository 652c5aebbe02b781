using System;
using System.Threading.Tasks;

using Wellevia.Platform.Contracts.App;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Connect;
using Wellevia.Platform.Contracts.Search;
using static Wellevia.Platform.Contracts.Content.RenderMode;

using MvvmCross.Navigation;

using Wellevia.Shared.Extensions;
using Wellevia.ClientApp.Core.Services.Navigation;
using Wellevia.ClientApp.Core.Services.Learning;
using Wellevia.ClientApp.Core.Messages.Download;
using Wellevia.Platform.Contracts.Cms.Release;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.ViewModels;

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
            // The link is converted to a filter preset that becomes the navigation parameter of
            // the catalog screen.
            CatalogFilterPresetModel presetModel = link.ToModel();

            await _navigationService.Navigate<InstrumentCatalogViewModel, CatalogFilterPresetModel>(presetModel);

        }
    }
}
