/*
 * Empty view model for the onboarding screen; all behaviour comes from MvxViewModel.
 */
using MvvmCross.ViewModels;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class OnboardingViewModel : MvxViewModel
    {
    }
}
