/*
 * Backs the overlay shown when the device has no connection: fixed labels from the resources, a
 * live online flag and a retry command. With the parameterless constructor the command rechecks
 * the connection and shows or hides the overlay. With a retry action it only runs that action and
 * leaves the overlay alone.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Plugin.Connectivity;
using Wellevia.ClientApp.Core.Resources;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class OfflineStateViewModel : MvxNotifyPropertyChanged
    {
        private bool _isOverlayVisible;

        /// <summary>
        /// Without a retry action, trying again refreshes the online state.
        /// </summary>
        public OfflineStateViewModel()
        {
            ReconnectCommand = new MvxAsyncCommand(UpdateStatusIfOnlineAsync);
        }

        /// <summary>
        /// Wraps the async action in the Action overload; its task is started but not awaited, so
        /// the command ends as soon as the action begins.
        /// </summary>
        public OfflineStateViewModel(Func<Task> retryAction)
            : this(() => { retryAction(); })
        {
        }

        public OfflineStateViewModel(Action retryAction)
        {
            ReconnectCommand = new MvxAsyncCommand(async () =>
            {
                retryAction();
            });
        }

        public string YouAreOfflineLabel => AppResource.OfflineState_YouAreOffline;

        public string PleaseCheckConnectionLabel => AppResource.OfflineState_PleaseCheckYourConnection;

        public string TryAgainLabel => AppResource.OfflineState_TryAgain;

        public IMvxCommand ReconnectCommand { get; }

        /// <summary>
        /// Read from the connectivity plugin on every access and never stored, so a view learns of
        /// a change only through the notification raised in UpdateStatusIfOnlineAsync.
        /// </summary>
        public bool IsOnline => CrossConnectivity.Current.IsConnected;

        public bool IsOverlayVisible
        {
            get => _isOverlayVisible;
            set => SetProperty(ref _isOverlayVisible, value);
        }

        /// <summary>
        /// Shows the offline overlay while there is no connection and hides it once online again.
        /// </summary>
        public Task UpdateStatusIfOnlineAsync()
        {
            IsOverlayVisible = !IsOnline;
            RaisePropertyChanged(nameof(IsOnline));
            return Task.CompletedTask;
        }
    }
}
