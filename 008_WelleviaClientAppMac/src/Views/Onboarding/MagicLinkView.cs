using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Localization;
using Wellevia.ClientApp.Mac.Utils;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Foundation;
using AppKit;
using MvvmCross.Platforms.Mac.Views;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    /// <summary>
    /// Screen for signing in by an emailed link: an email field, a submit button and a navigation
    /// bar with an optional back action.
    /// </summary>
    [Register(nameof(MagicLinkView))]
    public class MagicLinkView : MvxViewController
    {
        private RoundedButton _submit;
        private OnBoardingInputView _emailInput;
        private OnboardingNavigationView _navigationView;

        [Outlet] NSView inputContainer { get; set; }
        [Outlet] NSView navigationView { get; set; }
        [Outlet] NSTextField magicLinkEmailLabel { get; set; }
        [Outlet] NSView submit { get; set; }

        public MagicLinkView()
        {
        }

        public override void ViewDidLoad()
        {
            // Views must exist before InitializeBindings runs, because the bindings target
            // _emailInput, _submit and _navigationView.
            base.ViewDidLoad();
            InitializeViews();
            InitializeBindings();
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            // Runs on every appearance: focus returns to the email box, any previous validation
            // state is cleared and submit is re-enabled. The IsEnabled binding can disable it
            // again afterwards.
            _emailInput.InputValueBox.BecomeFirstResponder();
            _emailInput.RecievedValid();
            _submit.Enabled = true;
        }

        public override void ViewWillDisappear()
        {
            // Drops focus so the email box does not keep first-responder status while the screen
            // is hidden.
            _emailInput.InputValueBox.ResignFirstResponder();
        }

        private void InitializeViews()
        {
            _emailInput = new OnBoardingInputView().WithWidth(360).WithHeight(35);
            inputContainer.AddSubview(_emailInput);
            _emailInput.RecievedValid();
            // Prefilled with the stored user name, before bindings are applied.
            _emailInput.InputValueBox.StringValue = InformationAccessor.UserName;
            _emailInput.DefaultMessageLabel.StringValue = Localizer.Get(LocKeys.OnBoard_DefaultInput);
            // The hint label stays hidden and the error starts empty, so nothing shows under the
            // field until the view model reports an error.
            _emailInput.HideDefaultMessage = true;
            _emailInput.ValidationErrorMessage = string.Empty;
            _emailInput.TheEdgesEqualTo(inputContainer);

            _submit = new RoundedButton()
            {
                Title = Localizer.Get(LocKeys.OnBoard_Submit),
            };
            submit.AddSubview(_submit);
            _submit.TheEdgesEqualTo(submit);

            _navigationView = new OnboardingNavigationView
            {
                Title = Localizer.Get(LocKeys.OnBoard_MagicLink_Title)
            };
            navigationView.AddSubview(_navigationView);
            // Margins are 30 on three sides and 0 on the fourth.
            _navigationView.Margins(30, 30, 30, 0);
        }

        private void InitializeBindings()
        {
            var bindingSet = this.CreateBindingSet<MagicLinkView, MagicLinkViewModel>();

            bindingSet.Bind(_emailInput)
                .For("StringValue")
                .To(vm => vm.UserName);

            bindingSet.Bind(_submit)
                .To(vm => vm.SignInWithMagicLinkCommand);

            bindingSet.Bind(_navigationView)
                .For(v => v.BindVisibility())
                .To(vm => vm.ShowBackButton);

            bindingSet.Bind(_navigationView)
                .For(v => v.BindBackToCommand())
                .To(vm => vm.BackToSignInCommand);

            bindingSet.Bind(_emailInput)
                .For(v => v.ValidationErrorMessage)
                .To(vm => vm.MagicLinkEmailFieldError);

            bindingSet.Bind(_submit).For(v => v.Enabled).To(vm => vm.IsEnabled);

            bindingSet.Apply();
        }

        void ReleaseDesignerOutlets()
        {
            if (inputContainer != null)
            {
                inputContainer.Dispose();
                inputContainer = null;
            }

            if (navigationView != null)
            {
                navigationView.Dispose();
                navigationView = null;
            }

            if (magicLinkEmailLabel != null)
            {
                magicLinkEmailLabel.Dispose();
                magicLinkEmailLabel = null;
            }

            if (submit != null)
            {
                submit.Dispose();
                submit = null;
            }
        }
    }
}
