using MvvmCross;
using MvvmCross.Localization;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.ApiClient.Contracts;
using Wellevia.ClientApp.Core.ApiClient.Requests;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Cms.Release;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Account;
using Wellevia.ClientApp.Core.ViewModels.Account.SignUp;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.ViewModels.Onboarding.Welcome;
using Wellevia.ClientApp.Core.ViewModels.PopUps;
using Wellevia.ClientApp.Core.ViewModels.Teacher.ProfileSettings;
using Wellevia.ClientApp.Core.ViewModels.Teacher.ProfileSettings.EmailMgmt;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ViewModels.Account;
using Wellevia.ClientApp.ViewModels.Teacher;
using Wellevia.ClientApp.ViewModels.Teacher.Screens;
using Wellevia.ClientApp.Core.Models.RemoteRecording;
using Wellevia.ClientApp.Core.Logging;

namespace Wellevia.ClientApp.Core
{
    public partial class AppStart : AsyncAppStart
    {
        /// <summary>
        /// Only view models marked with PublicViewModelAttribute, including through inheritance,
        /// are logged, so other screens never appear in the log.
        /// </summary>
        private void NavigationService_AfterNavigate(object sender, MvvmCross.Navigation.EventArguments.IMvxNavigateEventArgs e)
        {
            // e.ViewModel is dereferenced without a null check here, while the log line below uses
            // "?.".
            if (e.ViewModel.GetType().GetCustomAttributes(typeof(PublicViewModelAttribute), true).Length > 0)
            {
                Logger.Info($"Navigate: {e.ViewModel?.GetType()?.FullName}");
            }
        }

        private void NavigationService_AfterChangePresentation(object sender, MvvmCross.Navigation.EventArguments.ChangePresentationEventArgs e)
        {
            // With a null ViewModel the comparison is against null, which is false, so nothing is
            // logged.
            if (e.ViewModel?.GetType().GetCustomAttributes(typeof(PublicViewModelAttribute), true).Length > 0)
            {
                Logger.Info($"Change Presentation: {e.ViewModel?.GetType()?.FullName}");
            }
        }

        private void NavigationService_AfterClose(object sender, MvvmCross.Navigation.EventArguments.IMvxNavigateEventArgs e)
        {
            if (e.ViewModel.GetType().GetCustomAttributes(typeof(PublicViewModelAttribute), true).Length > 0)
            {
                Logger.Info($"Close: {e.ViewModel?.GetType()?.FullName}");
            }
        }
    }
}
