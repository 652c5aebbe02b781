using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Views;
using Wellevia.ClientApp.Mac.Services;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using static Wellevia.ClientApp.Core.ViewModels.Login.ForgotPasswordViewModel;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    [Register("ForgotPasswordView")]
    public class ForgotPasswordView : MvxViewController
    {
        private RoundedButton _submit;
        private OnBoardingInputView _emailInput;
        private OnboardingNavigationView _navigationView;
        [Outlet]
        private NSView inputContainer { set; get; }
        [Outlet]
        private NSView navigationView { set; get; }
        [Outlet]
        private NSTextField resetPasswordLabel { set; get; }
        [Outlet]
        private NSView submit { set; get; }

        private void ReleaseDesignerOutlets()
        {
        }
        
        public ForgotPasswordView()
        {
#if DEBUG
            Log.V("PasswordResetView ctor");
#endif
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            View.WantsLayer = true;
            InitializeViews();
            InitializeBindings();
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            _navigationView.Title = ((PasswordResetViewModelContent?) ViewModel.Parameter)?.TitleLabel;
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
            _navigationView.Title = null;
        }

        private void InitializeViews()
        {
#if DEBUG
            Log.V("ForgotPasswordView InitializeViews");
#endif
            _navigationView = new OnboardingNavigationView(navigationView.Bounds);
            navigationView.AddSubview(_navigationView);

            _emailInput = new OnBoardingInputView(inputContainer.Bounds, WelleviaResources.forgot_password_email_title, WelleviaResources.forgot_password_email_placeholder)
            {
                TextFieldTag = 100,
                TextFieldType = WelleviaTextField.TextFieldTypes.email,
            };
            inputContainer.AddSubview(_emailInput);
            
            _submit = new RoundedButton
            {
                TitleLabel = WelleviaResources.forgot_password_submit,
                Color = Palette.AccentCta,
                Margin = new NSEdgeInsets(16.0f, 16.0f, 16.0f, 16.0f)
            };
            submit.AddSubview(_submit);
        }
              
        private void InitializeBindings()
        {
            var set = this.CreateBindingSet<ForgotPasswordView,
                Core.ViewModels.Login.ForgotPasswordViewModel>();
            set.Bind(_emailInput).For(v => v.Text).To(vm => vm.UserEmail);
            set.Bind(_submit).For(v => v.Command).To(vm => vm.ResetCommand);
            set.Bind(_submit).For(v => v.IsEnabled).To(vm => vm.CanResetPassword);
            set.Bind(resetPasswordLabel).For(v => v.StringValue).To(vm => vm.StrPasswordResetConfirmation);
            set.Apply();
        }
    }
}
