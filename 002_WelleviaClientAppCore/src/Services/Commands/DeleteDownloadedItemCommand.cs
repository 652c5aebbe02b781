using System.Runtime.CompilerServices;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.Core.Infrastructure;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    /// <summary>
    /// The constructor sets no fields, so every dependency stays null unless it is assigned
    /// somewhere else.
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
        }
    }
}
