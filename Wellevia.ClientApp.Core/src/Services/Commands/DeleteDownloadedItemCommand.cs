using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.Core.Infrastructure;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    /// <summary>
    /// Takes a stored item off the device: the constructor resolves what it needs.
    /// </summary>
    public class DeleteDownloadedItemCommand
    {
        private readonly IKdaItemDeleteService _kdaDeleteService;
        private readonly IDialogService _dialogService;
        private readonly IKdaProcessor _kdaProcessor;
        private readonly IKdaItemDataStore _kdaStore;
        private readonly IFileStorage _fileStorage;
        /// <summary>
        /// This field is not readonly, unlike the other fields here.
        /// </summary>
        private IMvxMessenger _messenger;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DeleteDownloadedItemCommand()
        {
            _kdaDeleteService = Mvx.IoCProvider.Resolve<IKdaItemDeleteService>();
            _dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            _kdaProcessor = Mvx.IoCProvider.Resolve<IKdaProcessor>();
            _kdaStore = Mvx.IoCProvider.Resolve<IKdaItemDataStore>();
            _fileStorage = Mvx.IoCProvider.Resolve<IFileStorage>();
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
        }

        /// <summary>
        /// The link's stored item is no longer kept offline: its download stops, its cached pages
        /// go and the offline list hears of it. False when no such item is stored.
        /// </summary>
        public async Task<bool> Execute(LinkModel link)
        {
            var item = await _kdaStore.GetItemAsync(link?.ResourceRef);
            if (item == null)
            {
                return false;
            }

            if (item.DownloadStatus == (int)DownloadStatus.InProgress)
            {
                _kdaProcessor.CancelCurrentTask();
            }

            item.IsOfflineAvailable = false;
            item.DownloadStatus = (int)DownloadStatus.Pending;
            await _kdaStore.AddOrUpdateItemAsync(item);
            await _kdaDeleteService.DeleteInstrumentDatabase(item.Id);

            _messenger.Publish(new OfflineChangedMessage(this, item, MessageType.ItemStatusChanged));
            return true;
        }
    }
}
