/*
 * Builds the sign-up choices view once when the view loads, handing it the view model's commands
 * and restore flag directly. Only the header texts, the account text source, the cover image path
 * and the subscription area's visibility are bound. The view model must be set before ViewDidLoad,
 * since both steps read it; each later layout pass asks the choices view to update its image
 * visibility.
 */
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.Resources;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    /// <summary>
    /// Sign-up step of the simple flow, as the flow A step shows it: the sign-up choices (e-mail,
    /// restore, already have an account) under the step's title. It has no nib: the choices view
    /// is built in code and fills the screen.
    /// </summary>
    [Register("SimpleSignUpStepView")]
    public class SimpleSignUpStepView : BaseOnboardingView
    {
        private InterimAuthView _authView;

        /// <summary>
        /// This is a direct cast, so a view model of another type throws InvalidCastException on
        /// first use.
        /// </summary>
        protected SimpleSignUpStepViewModel TypedViewModel => (SimpleSignUpStepViewModel) ViewModel;

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            InitializeViews();
            InitializeBindings();
        }

        public override void ViewWillLayout()
        {
            base.ViewWillLayout();
            // Runs on every layout pass. AppKit loads the view before laying it out, so the
            // choices view already exists here.
            _authView.SetImageVisibility();
        }

        private void InitializeViews()
        {
            // Commands and the restore flag are copied once here, not bound, so later changes on
            // the view model never reach the view.
            _authView = new InterimAuthView(View.Frame)
            {
                OrLabel = AppResource.Or,
                EmailButtonLabel = AppResource.SignUpWithEmail,
                EmailCommand = TypedViewModel.SignupCommand,
                RestoreCommand = TypedViewModel.RestoreSubscriptionCommand,
                RestoreHidden = !TypedViewModel.CanRestore,
                WantsLayer = true,
                NavigationView =
                {
                    ShowBack = true,
                    ShowTitle = true,
                    Title = AppResource.Onboarding_SignUpWithEmail,
                    SkipCommand = TypedViewModel.SkipCommand,
                    BackCommand = TypedViewModel.BackCommand
                }
            };
            View.AddSubview(_authView);
            View.ConstraintEdgesTo(_authView);
        }

        private void InitializeBindings()
        {
            var set = this.CreateBindingSet<SimpleSignUpStepView, SimpleSignUpStepViewModel>();
            set.Bind(_authView).For(nameof(InterimAuthView.HeaderLabelText)).To(vm => vm.Title);
            set.Bind(_authView).For(nameof(InterimAuthView.HeaderSubtitleText)).To(vm => vm.Subtitle);
            set.Bind(_authView).For(nameof(InterimAuthView.AlreadyHaveAccountSource)).To(vm => vm.AlreadyHaveAccountSource);
            set.Bind(_authView).For(nameof(InterimAuthView.CoverImagePath)).To(vm => vm.CoverModel.LandscapeImagePath);
            // The subscription container is hidden exactly when IsChinaCulture is true.
            set.Bind(_authView).For(nameof(InterimAuthView.IsSubscriptionContainerHidden)).To(vm => vm.IsChinaCulture);
            set.Apply();
        }
    }
}
