using System;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Services;
using Wellevia.Platform.Contracts.Services.Localization;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace Wellevia.ClientApp.Core.Utils
{
    public class Connectivity : IConnectivitySettings
    {
		public event ConnectivityChangedEventHandler ConnectivityChanged { add { CrossConnectivity.Current.ConnectivityChanged += value; } remove { CrossConnectivity.Current.ConnectivityChanged -= value; } }

		public bool IsConnected => CrossConnectivity.Current.IsConnected;

        /// <summary>
        /// Returns false when IsConnected is false, or when resolving or showing the dialog throws.
        /// The dialog appears only if displayError is set.
        /// </summary>
        public async Task<bool> IsConnectedAndHasAccessToInternet(bool displayError)
        {
			IDialogService dialogService = null;
			try
            {
                // The dialog service is resolved before the connection check, so a failed resolve
                // gives false even when connected.
                dialogService = Wellevia.Shared.Resolver.Instance.Resolver.Resolve<IDialogService>();

                if (!IsConnected)
                {
                    if (displayError)
                    {
						await dialogService.ShowDialog(LocalizationKeys.ErrorMessage.No_internet_connection,
							LocalizationKeys.ErrorMessage.No_internet_text, LocalizationKeys.ErrorMessage.Ok);
                    }

                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {

                return false;
            }
        }
    }
}
