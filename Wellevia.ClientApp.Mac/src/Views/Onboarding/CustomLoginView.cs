/*
 * Sign-in screen controller that hosts custom input, button and navigation controls inside
 * placeholder outlets from its storyboard and binds them to CustomLoginViewModel. ViewDidLoad
 * first builds and styles the controls and then binds them, because every binding targets one of
 * the fields the first step creates. Email and password text flow both ways. Titles, placeholders,
 * validation flags and messages, commands and enabled states flow from the view model. Pressing
 * Enter in the password field clicks the window's default button, which is set to the login
 * button.
 */
using System.CodeDom.Compiler;
using Foundation;
using AppKit;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Converters;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
	[Register ("CustomLoginView")]
	public partial class CustomLoginView : BaseOnboardingView
	{
        /// <summary>
        /// These custom controls are created in InitializeAndApplyStyleToViews and placed inside
        /// the storyboard outlets of matching name. They stay null until ViewDidLoad runs, so
        /// nothing may bind to them or use them earlier.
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

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Order matters here: InitializeBindings binds to the fields this call creates, and
            // would pass null targets if it ran first.
            InitializeAndApplyStyleToViews();
            InitializeBindings();
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
        }

        /// <summary>
        /// Binding target for the view model's WelcomeBackLabel. The setter rebuilds an attributed
        /// string with the label's font and white text, and turns null into an empty string; the
        /// getter returns the plain string.
        /// </summary>
        public string WelcomeLabelText
        {
            get => welcomeLabel.StringValue;
            set => welcomeLabel.AttributedStringValue = new NSAttributedString(value ?? string.Empty, font: welcomeLabel.Font, foregroundColor: NSColor.White);
        }

        /// <summary>
        /// Builds a binding set from this view to CustomLoginViewModel; the bindings take effect
        /// only when Apply runs at the end.
        /// </summary>
        private void InitializeBindings()
        {
            var bindingSet = this.CreateBindingSet<CustomLoginView, CustomLoginViewModel>();

            bindingSet.Bind(_loginButton)
                     .For(v => v.StringValue)
                     .To(vm => vm.LoginButtonTitle);

            bindingSet.Bind(_loginButton)
                      .For(v => v.Command)
                      .To(vm => vm.LoginCommand);

            bindingSet.Bind(_forgotPassword)
                      .For(v => v.StringValue)
                      .To(vm => vm.ForgotPasswordButtonTitle);

            bindingSet.Bind(_getMagicLink)
                      .For(v => v.StringValue)
                      .To(vm => vm.GetMagicLinkButtonTitle);

            bindingSet.Bind(_forgotPassword)
                      .For(v => v.Command)
                      .To(vm => vm.ForgotPasswordCommand);

            bindingSet.Bind(_getMagicLink)
                      .For(v => v.Command)
                      .To(vm => vm.GetMagicLinkCommand);

            bindingSet.Bind(this)
                      .For(v => v.WelcomeLabelText)
                      .To(vm => vm.WelcomeBackLabel);

            bindingSet.Bind(_emailInputView)
                      .For(v => v.IsInvalid)
                      .To(vm => vm.IsEmailInvalid);

            bindingSet.Bind(_passwordInputView)
                      .For(v => v.IsInvalid)
                      .To(vm => vm.IsPasswordInvalid);

            // Email and password are bound two-way, so typing updates the view model and
            // view-model changes refill the fields.
            bindingSet.Bind(_emailInputView)
                      .For(v => v.StringValue)
                      .To(vm => vm.Email)
                      .TwoWay();

            bindingSet.Bind(_passwordInputView)
                      .For(v => v.StringValue)
                      .To(vm => vm.Password)
                      .TwoWay();

            bindingSet.Bind(_emailInputView)
                     .For(v => v.ValidationErrorMessage)
                     .To(vm => vm.EmailValidationMessage);

            bindingSet.Bind(_passwordInputView)
                     .For(v => v.ValidationErrorMessage)
                     .To(vm => vm.PasswordValidationMessage);

            bindingSet.Bind(_emailInputView)
                      .For(v => v.PlaceholderText)
                      .To(vm => vm.EmailPlaceholder);

            bindingSet.Bind(_passwordInputView)
                      .For(v => v.PlaceholderText)
                      .To(vm => vm.PasswordPlaceholder);

            // Login is enabled only while CanLogin is true; the button starts disabled in
            // InitializeAndApplyStyleToViews until this binding applies.
            bindingSet.Bind(_loginButton)
                      .For(v => v.Enabled)
                      .To(vm => vm.CanLogin);

            // Forgot-password is enabled while the password is valid and, through the Hidden
            // binding below, hidden while it is invalid. The two buttons therefore take turns: an
            // invalid password shows and enables the magic-link button in its place.
            bindingSet.Bind(_forgotPassword)
                      .For(v => v.Enabled)
                      .To(vm => vm.IsPasswordValid);

            bindingSet.Bind(_getMagicLink)
                      .For(v => v.Enabled)
                      .To(vm => vm.IsPasswordInvalid);

            // Hidden gets the inverted value, so the magic-link button is shown only while the
            // password is invalid.
            bindingSet.Bind(_getMagicLink)
                      .For(v => v.Hidden)
                      .To(vm => vm.IsPasswordInvalid)
                      .WithConversion(new BoolInvertionConverter())
                      .For(v => v.Hidden)
                      .To(vm => vm.IsPasswordInvalid)
                      .WithConversion(new BoolInvertionConverter());

            // Bound without a converter, so Hidden equals IsPasswordInvalid directly.
            bindingSet.Bind(_forgotPassword)
                      .For(v => v.Hidden)
                      .To(vm => vm.IsPasswordInvalid);

            bindingSet.Bind(_navigationView)
                      .For(v => v.BackCommand)
                      .To(vm => vm.BackCommand);

            bindingSet.Bind(_navigationView)
                      .For(v => v.ShowBack)
                      .To(vm => vm.CanNavigateBack);

            bindingSet.Apply();
        }

        /// <summary>
        /// The storyboard supplies plain placeholder views; each custom control is created here and
        /// added to its placeholder with AddSubviewFillXY.
        /// </summary>
        private void InitializeAndApplyStyleToViews()
        {
            _passwordInputView = new OnBoardingSecuredInputView();
            passwordInputPlaceholder.AddSubviewFillXY(_passwordInputView);

            _emailInputView = new OnBoardingInputView();
            emailInputPlaceholder.AddSubviewFillXY(_emailInputView);

            _navigationView = new OnboardingNavigationView();
            navigationView.AddSubviewFillXY(_navigationView);

            // Disabled up front so the login button cannot be clicked before the CanLogin binding
            // sets its state.
            _loginButton = new RoundedButton()
            {
                Enabled = false,
            };
            login.AddSubviewFillXY(_loginButton);

            // The secondary buttons get a clear background and a border of ElementStyles.LineSize,
            // unlike the login button.
            _forgotPassword = new RoundedButton();
            _forgotPassword.SetBackgroundColor(NSColor.Clear);
            _forgotPassword.SetBorderWidth(ElementStyles.LineSize);
            forgotPassword.AddSubviewFillXY(_forgotPassword);

            _getMagicLink = new RoundedButton();
            _getMagicLink.SetBackgroundColor(NSColor.Clear);
            _getMagicLink.SetBorderWidth(ElementStyles.LineSize);
            this.getMagicLink.AddSubviewFillXY(_getMagicLink);

            // This runs during ViewDidLoad, when Window falls back to the application's main
            // window. The login button becomes that window's default button cell, which the Enter
            // handler below clicks.
            this.Window.SetDefaultButtonCell(_loginButton.Handle);

            // Moving focus to the password field ends editing in the email field.
            _passwordInputView.PasswordFieldFocus += ((_, __) => _emailInputView.StopEditing());
            // Enter in the password field clicks the default button only while the login button is
            // enabled, so a form that fails CanLogin cannot be submitted from the keyboard.
            _passwordInputView.Enter += ((_, __) =>
            {
                if (_loginButton.Enabled)
                    View.Window.DefaultButtonCell.PerformClick(this);
            });

            // Recolours the storyboard text white with the label's own font, matching what the
            // WelcomeLabelText setter later does for bound text.
            welcomeLabel.AttributedStringValue = new NSAttributedString(welcomeLabel.StringValue, font: welcomeLabel.Font, foregroundColor: NSColor.White);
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

        /// <summary>
        /// Disposes each storyboard outlet that is set and clears its property; outlets already
        /// null are skipped, so a second call does nothing.
        /// </summary>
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
