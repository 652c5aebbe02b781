using System;
using AppKit;
using MvvmCross;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Onboarding;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// Signs up with e-mail from the sign-up step of the running program, typed and clicked through
    /// its views, against the server stand-in; the new account's plan selection is skipped to the
    /// discover screen.
    /// </summary>
    public class SignUpTests
    {
        [Fact]
        public void EmailSignUpCreatesTheAccountAndSignsIn()
        {
            using var app = new MacApp();
            app.WaitForViewModel<CustomLoginViewModel>();
            // The step as the onboarding opens it for a new user ("Create an account").
            app.OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                .Navigate<FlowBSignUpStepViewModel, SignUpParams>(new SignUpParams { Flags = SignUpFlags.CanNavigateBack | SignUpFlags.CanSkip }));
            app.WaitForViewModel<FlowBSignUpStepViewModel>();
            app.Click(app.Part<NSView>(app.Screen, "_viewCommandSignupEmail"));

            var signUp = app.WaitForViewModel<EmailSignUpViewModel>();
            var screen = app.Screen;
            var content = app.Part<EmailSignUpContentView>(screen, "_contentView");
            var next = app.Part<NSView>(screen, "_nextBtn");
            app.Click(app.Read(() => content.CheckBox));
            app.Type(app.Part<OnBoardingInputView>(content, "_emailInputView").EditField, $"nora-{Guid.NewGuid():N}@example.com");
            app.Type(app.Part<OnBoardingSecuredInputView>(content, "_passwordInputView").EditField, "Cello4ever");
            // A confirmation that does not match keeps the first step.
            app.Type(app.Part<OnBoardingSecuredInputView>(content, "_repeatePasswordInputView").EditField, "Cello4evr");
            app.Click(next);
            app.WaitUntil(() => signUp.ConfirmPasswordValidationMessage != null, "the confirmation's message");
            Assert.Equal(EmailSignUpStep.Credentials, app.Read(() => content.CurrentStep));

            app.Type(app.Part<OnBoardingSecuredInputView>(content, "_repeatePasswordInputView").EditField, "Cello4ever");
            app.Click(next);
            app.WaitUntil(() => content.CurrentStep == EmailSignUpStep.UserDetails, "the profile step");
            // Letters followed by a sign the name rule refuses get the rule's message promptly.
            var name = app.Part<OnBoardingInputView>(content, "_nameInputView").EditField;
            app.Type(name, new string('A', 30) + "!");
            app.Click(next);
            app.WaitUntil(() => signUp.NameValidationMessage != null, "the name's message");
            Assert.Equal(EmailSignUpStep.UserDetails, app.Read(() => content.CurrentStep));
            app.Type(name, "Nora");
            app.Click(next);

            var profiles = Mvx.IoCProvider.Resolve<IUserProfileManager>();
            app.WaitUntil(() => profiles.Profile?.FirstName == "Nora", "the new account's profile");
            Assert.NotNull(Mvx.IoCProvider.Resolve<ITokenStorage>().Get().Result);

            app.WaitFor(() => app.CurrentViewModel as BasePricingViewModel, "the plan selection");
            var bar = app.Part<OnboardingNavigationView>(app.Screen, "_navigationView");
            app.WaitUntil(() => bar.ShowSkip, "the skip control");
            app.Click(app.Part<ViewWithCommand>(bar, "skip"));
            app.WaitForViewModel<MainViewModel>();
            ServerLog.WaitUntilQuiet();
        }
    }
}
