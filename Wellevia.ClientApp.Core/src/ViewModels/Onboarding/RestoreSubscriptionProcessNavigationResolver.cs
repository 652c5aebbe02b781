/*
 * Holds the MvvmCross navigation service, resolved from the IoC container once when this static
 * class is first initialised.
 */
using MvvmCross;
using MvvmCross.Navigation;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    public static class RestoreSubscriptionProcessNavigationResolver
    {
        private static readonly IMvxNavigationService _navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
    }
}
