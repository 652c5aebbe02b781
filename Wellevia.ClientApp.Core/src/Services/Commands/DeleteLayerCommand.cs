/*
 * Keeps the annotation service, messenger and dialog service passed to its constructor in
 * read-only fields for this class's use.
 */
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Music;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    public class DeleteLayerCommand
    {
        private readonly IAnnotationService _annotationService;
        private readonly IMvxMessenger _messenger;
        private readonly IDialogService _dialogService;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DeleteLayerCommand(IAnnotationService annotationService, IMvxMessenger messenger, IDialogService dialogService)
        {
            _annotationService = annotationService;
            _messenger = messenger;
            _dialogService = dialogService;
        }
    }
}
