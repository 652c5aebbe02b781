using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Properties;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Offline screen with fixed localized labels and one command that runs the given retry action.
    /// </summary>
    public class OfflineStateViewModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// The task returned by the async retry is discarded, so its completion and exceptions are
        /// not observed by the command.
        /// </summary>
        public OfflineStateViewModel(Func<Task> retryAction)
            : this(() => { retryAction(); })
        {
        }

        public OfflineStateViewModel(Action retryAction)
        {
            // The action runs synchronously inside the async command, so the command completes as
            // soon as the action returns.
            ReconnectCommand = new MvxAsyncCommand(async () =>
            {
                retryAction();
            });
        }

        public string YouAreOfflineLabel => Localization.YouAreOffline;

        public string PleaseCheckConnectionLabel => Localization.PleaseCheckYourConnection;

        public string TryAgainLabel => Localization.TryAgain;

        public IMvxCommand ReconnectCommand { get; }
    }
}
