using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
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

        /// <summary>
        /// The event is the link of the part to keep: a part not opened on this device yet gets
        /// its item first, as opening it would; the part is queued and the queue worked off in
        /// the background.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void OnEvent(object e)
        {
            if (e is InstrumentLinkModel part)
            {
                await _kdaStoreItemService.GetOrCreate(new InstrumentNavLink(part.Part, part.Edition), new KdaSettings());
            }

            var result = await _kdaStoreItemService.QueueForDownload(e as LinkModel);
            if (result.IsError)
            {
                // A failed call has shown its dialog already.
                if (result.Exception == null)
                {
                    await _dialogService.ShowError(AppResource.SomethingWentWrong);
                }
                return;
            }

            _ = Task.Run(_kdaProcessor.Start);
            await _dialogService.ShowAsync(AppResource.StoreItemOffline_SuccessfullyQueued, AppResource.StoreOffline, AppResource.Ok);
        }
    }
}
