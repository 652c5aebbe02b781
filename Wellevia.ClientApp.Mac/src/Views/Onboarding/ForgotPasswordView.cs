using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Views;
using Wellevia.ClientApp.Mac.Services;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;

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
            _navigationView.Title = AppResource.Onboarding_ResetPassword;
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

            _emailInput = new OnBoardingInputView(inputContainer.Bounds)
            {
                PlaceholderText = AppResource.Onboarding_EnterEmailAddress,
            };
            inputContainer.AddSubview(_emailInput);
            
            _submit = new RoundedButton
            {
                StringValue = AppResource.Onboarding_SendEmail,
            };
            submit.AddSubview(_submit);
        }
              
        private void InitializeBindings()
        {
            var set = this.CreateBindingSet<ForgotPasswordView,
                ForgotPasswordViewModel>();
            set.Bind(_emailInput).For(v => v.StringValue).To(vm => vm.Email);
            set.Bind(_submit).For(v => v.Command).To(vm => vm.SubmitCommand);
            set.Bind(_navigationView).For(v => v.BackCommand).To(vm => vm.BackCommand);
            set.Bind(_submit).For(v => v.Enabled).To(vm => vm.CanSubmit);
            set.Bind(resetPasswordLabel).For(v => v.StringValue).To(vm => vm.PasswordResetConfirmation);
            set.Apply();
        }
    }
}
