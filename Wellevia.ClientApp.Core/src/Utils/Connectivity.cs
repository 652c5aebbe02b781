/*
 * Reports the device's network state from CrossConnectivity. Handlers added to or removed from
 * ConnectivityChanged go straight onto the plugin's own event, and IsConnected reads its current
 * value. IsConnectedAndHasAccessToInternet checks IsConnected alone and can show an offline dialog
 * through a service resolved from the MvvmCross container.
 */
using System;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Resources;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace Wellevia.ClientApp.Core.Utils
{
    public class Connectivity : IConnectivitySettings
    {
		public event ConnectivityChangedEventHandler ConnectivityChanged { add { CrossConnectivity.Current.ConnectivityChanged += value; } remove { CrossConnectivity.Current.ConnectivityChanged -= value; } }

		public bool IsConnected => CrossConnectivity.Current.IsConnected;

        public int FakeLatencyInMilliseconds { get; set; }

        public async Task<bool> IsConnectedAndHasAccessToInternet(bool displayError)
        {
			IDialogService dialogService = null;
			try
            {
                dialogService = MvvmCross.Mvx.IoCProvider.Resolve<IDialogService>();

                if (!IsConnected)
                {
                    if (displayError)
                    {
						await dialogService.ShowAsync(AppResource.OfflineState_PleaseCheckYourConnection,
							AppResource.NoInternetConnection, AppResource.Ok);
                    }

                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {

                // Any exception, such as a failed resolve or a failed dialog, ends here as false
                // instead of propagating.
                return false;
            }
        }
    }
}
