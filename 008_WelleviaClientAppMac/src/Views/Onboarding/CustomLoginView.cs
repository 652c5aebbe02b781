using System.CodeDom.Compiler;
using Foundation;
using AppKit;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Mac.ViewModels.Onboarding;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
	[Register ("CustomLoginView")]
	public partial class CustomLoginView : BaseOnboardingView
	{
        /// <summary>
        /// Created in InitializeAndApplyStyleToViews, so these fields are null until ViewDidLoad
        /// has run; the bindings depend on that order.
        /// </summary>
        private RoundedButton _loginButton;
        private RoundedButton _forgotPassword;
        private RoundedButton _getMagicLink;
        private OnboardingNavigationView _navigationView;
        private OnBoardingInputView _emailInputView;
        private OnBoardingSecuredInputView _passwordInputView;

        public CustomLoginView() : base()
        {
        }

        /// <summary>
        /// Views must be built before bindings are created, because each binding targets one of the
        /// control fields and would bind to null otherwise.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            InitializeAndApplyStyleToViews();
            InitializeBindings();
        }

        public override void ViewWillAppear()
        {
            // Set before base.ViewWillAppear so the view model already holds this screen's
            // navigation bar when the base appearance logic runs.
            ViewModel.CurrentNavigationView = _navigationView;
            base.ViewWillAppear();
            SettingsViewModel.ApplyDarkModeOnUIIfSelected();
        }

        public override void ViewWillDisappear()
        {
            // Cleared on disappear so the view model does not keep pointing at a navigation bar
            // that is off screen.
            ViewModel.CurrentNavigationView = null;
            base.ViewWillDisappear();
        }

        private void InitializeBindings()
        {
            var bindingSet = this.CreateBindingSet<CustomLoginView, CustomLoginViewModel>();

            // Clicks on the empty background run TapOnBackgroundCommand.
            bindingSet.Bind(TrackPadHelper)
                     .For(v => v.Command)
                     .To(vm => vm.TapOnBackgroundCommand);

            bindingSet.Bind(_loginButton)
                     .For(v => v.Title)
                     .To(vm => vm.LoginButtonTitle);

            bindingSet.Bind(_loginButton)
                      .For(v => v.Command)
                      .To(vm => vm.LoginCommand);

            bindingSet.Bind(_forgotPassword)
                      .For(v => v.Title)
                      .To(vm => vm.ForgotPasswordButtonTitle);

            bindingSet.Bind(_getMagicLink)
                      .For(v => v.Title)
                      .To(vm => vm.GetMagicLinkButtonTitle);

            bindingSet.Bind(_forgotPassword)
                      .For(v => v.Command)
                      .To(vm => vm.ForgotPasswordCommand);

            bindingSet.Bind(_getMagicLink)
                      .For(v => v.Command)
                      .To(vm => vm.ResendMagicLinkCommand);

            bindingSet.Bind(this)
                      .For(v => v.WelcomeLabelText)
                      .To(vm => vm.WelcomeBackLabel);

            bindingSet.Bind(_emailInputView)
                      .For(v => v.IsInvalid)
                      .To(vm => vm.IsEmailInvalid);

            bindingSet.Bind(_passwordInputView)
                      .For(v => v.IsInvalid)
                      .To(vm => vm.IsPasswordInvalid);

            bindingSet.Bind(_emailInputView)
                      .For(v => v.Text)
                      .To(vm => vm.Email)
                      .TwoWay();

            bindingSet.Bind(_passwordInputView)
                      .For(v => v.Text)
                      .To(vm => vm.Password)
                      .TwoWay();

            bindingSet.Bind(_emailInputView)
                     .For(v => v.ErrorMessageText)
                     .To(vm => vm.EmailErrorMessage);

            bindingSet.Bind(_passwordInputView)
                     .For(v => v.ErrorMessageText)
                     .To(vm => vm.PasswordErrorMessage);

            bindingSet.Bind(_emailInputView)
                      .For(v => v.PlaceholderText)
                      .To(vm => vm.EmailPlaceholder);

            bindingSet.Bind(_passwordInputView)
                      .For(v => v.PlaceholderText)
                      .To(vm => vm.PasswordPlaceholder);

            // The login button is created disabled and stays disabled until the view model reports
            // both fields filled.
            bindingSet.Bind(_loginButton)
                      .For(v => v.IsEnabled)
                      .To(vm => vm.IsEmailAndPasswordFilled);

            // Forgot-password and magic-link react in opposite ways to IsPasswordInvalid, so at
            // any time only one of them is enabled.
            bindingSet.Bind(_forgotPassword)
                      .For(v => v.Enabled)
                      .To(vm => vm.IsPasswordValid);

            bindingSet.Bind(_getMagicLink)
                      .For(v => v.Enabled)
                      .To(vm => vm.IsPasswordInvalid);

            // Both Visibility and HiddenAsPlacehlolder get the inverted value, so the magic-link
            // button is shown only while the password is invalid.
            bindingSet.Bind(_getMagicLink)
                      .For(v => v.Visibility)
                      .To(vm => vm.IsPasswordInvalid)
                      .WithConversion(new InvertedNsBoolToVisibilityValueConverter())
                      .For(v => v.HiddenAsPlacehlolder)
                      .To(vm => vm.IsPasswordInvalid)
                      .WithConversion(new InvertedNsBoolToVisibilityValueConverter());

            // No converter is used here, so forgot-password is hidden as a placeholder exactly
            // when magic-link is shown.
            bindingSet.Bind(_forgotPassword)
                      .For(v => v.HiddenAsPlacehlolder)
                      .To(vm => vm.IsPasswordInvalid);

            bindingSet.Apply();
        }

        private void InitializeAndApplyStyleToViews()
        {
            _passwordInputView = new OnBoardingSecuredInputView();
            passwordInputPlaceholder.AddAndFillSuperView(_passwordInputView);

            _emailInputView = new OnBoardingInputView();
            emailInputPlaceholder.AddAndFillSuperView(_emailInputView);

            _navigationView = new OnboardingNavigationView();
            navigationView.AddAndFillSuperView(_navigationView);

            _loginButton = new RoundedButton()
            {
                IsEnabled = false,
                IsDefaultButton = true,
            };
            login.AddAsTopViewAndFillWithSuperview(_loginButton);

            _forgotPassword = new RoundedButton() { BackgroundColour = NSColor.Clear, IsBordered = true};
            forgotPassword.AddAsTopViewAndFillWithSuperview(_forgotPassword);

            _getMagicLink = new RoundedButton() { BackgroundColour = NSColor.Clear, IsBordered = true };
            this.getMagicLink.AddAsTopViewAndFillWithSuperview(_getMagicLink);

            // Makes the login button the window default, so Return triggers it; this needs Window
            // to be set already at ViewDidLoad.
            this.Window.SetDefaultButtonCell(_loginButton.Handle);

            // Focusing the password field ends email editing, so the email text is committed
            // through the two-way binding before login.
            _passwordInputView.PasswordFieldFocus += ((_, __) => _emailInputView.StopEditing());
            // Pressing Enter in the password field clicks the default button only while login is
            // enabled, which keeps the IsEnabled gate in place.
            _passwordInputView.Enter += ((_, __) =>
            {
                if (_loginButton.IsEnabled)
                    View.Window.DefaultButtonCell.PerformClick(this);
            });

            // Rebuilds the label as an attributed string to force white text in the label's
            // current font.
            welcomeLabel.AttributedStringValue = new NSAttributedString(welcomeLabel.StringValue, font: welcomeLabel.Font, foregroundColor: NSColor.White);

            // Brings the trackpad helper to the front so background clicks reach it and not the
            // placeholder views.
            TrackPadHelper.SetOrderFront();
        }

        [Outlet]
        AppKit.NSView emailInputPlaceholder { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand forgotPassword { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand getMagicLink { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand login { get; set; }

        [Outlet]
        AppKit.NSView navigationView { get; set; }

        [Outlet]
        AppKit.NSView passwordInputPlaceholder { get; set; }

        [Outlet]
        AppKit.NSTextField welcomeLabel { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (emailInputPlaceholder != null) {
                emailInputPlaceholder.Dispose ();
                emailInputPlaceholder = null;
            }

            if (forgotPassword != null) {
                forgotPassword.Dispose ();
                forgotPassword = null;
            }

            if (getMagicLink != null) {
                getMagicLink.Dispose ();
                getMagicLink = null;
            }

            if (login != null) {
                login.Dispose ();
                login = null;
            }

            if (navigationView != null) {
                navigationView.Dispose ();
                navigationView = null;
            }

            if (passwordInputPlaceholder != null) {
                passwordInputPlaceholder.Dispose ();
                passwordInputPlaceholder = null;
            }

            if (welcomeLabel != null) {
                welcomeLabel.Dispose ();
                welcomeLabel = null;
            }
        }
    }
}
