using System.Runtime.CompilerServices;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    /// <summary>
    /// Groups the services used to store an item offline: the store-item service, dialogs, the
    /// processor and navigation.
    /// </summary>
    public class StoreItemOfflineCommand
    {
        private readonly IKdaStoreItemService _kdaStoreItemService;
        private readonly IDialogService _dialogService;
        private readonly IKdaProcessor _kdaProcessor;
        private readonly IMvxNavigationService _navigationService;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StoreItemOfflineCommand(
            IKdaStoreItemService kdaStoreItemService,
            IDialogService dialogService,
            IKdaProcessor kdaProcessor,
            IMvxNavigationService navigationService)
        {
            _kdaStoreItemService = kdaStoreItemService;
            _dialogService = dialogService;
            _kdaProcessor = kdaProcessor;
            _navigationService = navigationService;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void OnEvent(object e)
        {
        }
    }
}
