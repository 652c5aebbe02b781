/*
 * Holds the library service, dialog service, messenger and an invoker wrapping the playlist API,
 * each supplied through the constructor and kept in a read-only field.
 */
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.Platform.Contracts.Content;
using Wellevia.ClientApp.Core.Services.Library;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Core.Models;
using Polly;
using Refit;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    public class DeletePlaylistCommand
    {
        private readonly ILibraryService _libraryService;
        private readonly IDialogService _dialogService;
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IPlatformInvoke<IPlaylistApi> _playlistApi;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DeletePlaylistCommand(
            ILibraryService libraryService,
            IDialogService dialogService,
            IMvxMessenger mvxMessenger,
            IPlatformInvoke<IPlaylistApi> playlistApi)
        {
            _libraryService = libraryService;
            _dialogService = dialogService;
            // The invoker is stored before the messenger, unlike the parameter order; the
            // assignments do not depend on each other, so the order has no effect.
            _playlistApi = playlistApi;
            _mvxMessenger = mvxMessenger;
        }
    }
}
