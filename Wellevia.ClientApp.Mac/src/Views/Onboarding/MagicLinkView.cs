/*
 * Screen where the user enters an email address to get a magic link. ViewDidLoad builds the email
 * input, submit button and navigation bar in code, places each inside an Interface Builder
 * container outlet, then binds them to MagicLinkViewModel. The views must exist before bindings
 * refer to them, so InitializeViews runs first. Each time the screen appears, the email field
 * takes focus and the error state is cleared.
 */
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Foundation;
using AppKit;
using MvvmCross.Platforms.Mac.Views;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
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
            base.ViewDidLoad();
            InitializeViews();
            InitializeBindings();
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            // Focus goes to the field so the user can type at once; ViewWillDisappear takes it
            // away again.
            _emailInput.EditField.BecomeFirstResponder();
            _emailInput.IsInvalid = false;
            // The Enabled binding to CanSubmit also writes this property, so whichever write comes
            // last decides the button's state.
            _submit.Enabled = true;
        }

        public override void ViewWillDisappear()
        {
            _emailInput.EditField.ResignFirstResponder();
        }

        private void InitializeViews()
        {
            _emailInput = new OnBoardingInputView();
            inputContainer.AddSubviewFillXY(_emailInput);
            _emailInput.IsInvalid = false;
            _emailInput.DefaultMessageLabel.StringValue = AppResource.Onboarding_EnterEmailAddress;
            // The screen starts with the hint hidden and no error text.
            _emailInput.HideDefaultMessage = true;
            _emailInput.ValidationErrorMessage = string.Empty;

            _submit = new RoundedButton()
            {
                StringValue = AppResource.Submit,
            };
            submit.AddSubviewFillXY(_submit);

            _navigationView = new OnboardingNavigationView
            {
                Title = AppResource.GetYourMagicLink
            };
            navigationView.AddSubviewFillXY(_navigationView);
        }

        private void InitializeBindings()
        {
            var bindingSet = this.CreateBindingSet<MagicLinkView, MagicLinkViewModel>();

            // Two-way binding by property name: typing updates Email in the view model, and
            // changes to Email refill the field.
            bindingSet.Bind(_emailInput)
                .For("StringValue")
                .To(vm => vm.Email)
                .TwoWay();

            bindingSet.Bind(_submit)
                .For(v => v.Command)
                .To(vm => vm.SubmitCommand);

            bindingSet.Bind(_navigationView)
                .For(v => v.BackCommand)
                .To(vm => vm.BackCommand);

            bindingSet.Bind(_submit).For(v => v.Enabled).To(vm => vm.CanSubmit);

            // Apply activates every binding declared above; without it none of them take effect.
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
