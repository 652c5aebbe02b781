/*
 * Goes back from the e-mail sign-in to the provider step in the running Mac app without signing in
 * first. It reads the first button of the selected page, pages right to the second provider's
 * button and clicks it. It then waits for the main view model and for the signed-in profile with
 * the expected user ID.
 */
using AppKit;
using MvvmCross;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Onboarding;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Sign-in through a provider: Back from the e-mail sign-in shows the sign-in step, whose pages
    /// hold a button for each provider the settings list; Apple's signs in the account it knows.
    /// </summary>
    public class ProviderSignInTests
    {
        [Fact]
        public void AppleButtonOfTheSignInStepSignsInItsAccount()
        {
            using var app = new MacApp();
            app.WaitForViewModel<CustomLoginViewModel>();
            var navigation = app.Part<OnboardingNavigationView>(app.Screen, "_navigationView");
            var back = app.Part<ViewWithCommand>(navigation, "back");
            Assert.False(app.Read(() => back.Hidden));
            app.Click(back);

            app.WaitForViewModel<LoginStepAppleViewModel>();
            var step = app.Part<InterimAuthView>(app.Screen, "_authView");
            var pages = app.Part<NSPageController>(step, "pageController");
            Assert.False(app.Read(() => pages.View.Hidden));
            // The button is re-read on each call because paging replaces the selected controller;
            // the first arranged subview is that page's first button.
            RoundedButton Button() => app.Read(() => (RoundedButton)((AuthButtonStackViewController)pages.SelectedViewController).AuthButtonsStackView.ArrangedSubviews[0]);
            var email = Button();
            Assert.Equal("Login with email", app.Read(() => email.StringValue));
            // Paging right makes the next page the selected one, so the next Button() call returns
            // that page's button.
            app.Click(app.Part<NSButton>(step, "btnPageRight"));
            var apple = Button();
            Assert.Contains("Apple", app.Read(() => apple.StringValue));
            app.Click(apple);

            app.WaitForViewModel<MainViewModel>();
            var profiles = Mvx.IoCProvider.Resolve<IUserProfileManager>();
            // The profile loads after the main screen shows; the null-conditional keeps the wait
            // polling while it is still null.
            app.WaitUntil(() => profiles.Profile?.UserId == "1002", "Ben's profile");
        }
    }
}
