/*
 * Keeps the tutorial popup service and dialog service passed to its constructor in read-only
 * fields; creating an instance shows nothing and calls neither service.
 */
using MvvmCross.Plugin.Messenger;

using System.Runtime.CompilerServices;

using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.Services.Tutorials;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    public class SupportCommand
    {
        private readonly ITutorialPopupService _tutorialPopupService;
        private readonly IDialogService _dialogService;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SupportCommand(ITutorialPopupService tutorialPopupService, IDialogService dialogService)
        {
            _tutorialPopupService = tutorialPopupService;
            _dialogService = dialogService;
        }
    }
}
