/*
 * The onboarding step for restoring a subscription, loaded from its nib. ViewDidLoad builds its
 * controls in code: a navigation bar with back only, a restore button filling its container, and a
 * look-up-order button on the root view. It then binds them and the message label to
 * RestoreSubscriptionStepViewModel. Creation must come first because the bindings target those new
 * buttons and the bar.
 */
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using MvvmCross.Platforms.Mac.Binding.BindingContext;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;
using CoreGraphics;
using Wellevia.ClientApp.Mac.Views.Onboarding;
using Wellevia.ClientApp.Mac.Extensions;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    [Register(nameof(RestoreSubscriptionStepView))]
    public class RestoreSubscriptionStepView : BaseOnboardingView
    {
        OnboardingNavigationView _navigationView;
        RoundedButton _restoreBtn;
        RoundedButton _lookupOrderBtn;

        private NSTextField _message;

        /// <summary>
        /// The nib's placeholder, kept apart from _navigationView, which is the bar created in code
        /// to fill it.
        /// </summary>
        private NSView _navigationViewOutlet;

        private NSView _restoreContainer;

        private NSTextField _titleLabel;

        [Outlet]
        private NSTextField message
        {
            set => _message = value;
        }

        [Outlet]
        private NSView navigationView
        {
            set => _navigationViewOutlet = value;
        }

        [Outlet]
        private NSView restoreContainer
        {
            set => _restoreContainer = value;
        }

        [Outlet]
        private NSTextField titleLabel
        {
            set => _titleLabel = value;
        }

        public RestoreSubscriptionStepView() : base("RestoreSubscriptionStepView")
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            CreateAndApplyStyleToView();
            InitializeBindings();
        }

        private void CreateAndApplyStyleToView()
        {
            // Back and skip visibility are set here once and not bound, so this step always shows
            // back and never skip.
            _navigationView = new OnboardingNavigationView { ShowBack = true, ShowSkip = false };
            _navigationViewOutlet.AddSubviewFillXY(_navigationView);
            // The title comes from the app's resources, replacing whatever text the nib holds.
            _titleLabel.StringValue = AppResource.RestoreSubscription;

            _restoreBtn = new RoundedButton { StringValue = AppResource.Restore };
            _restoreContainer.AddSubviewFillXY(_restoreBtn);
            // The order look-up sits beside the restore, for a subscription bought on the web.
            _lookupOrderBtn = new RoundedButton { StringValue = AppResource.LookupOrderDescription };
            View.AddSubview(_lookupOrderBtn);
        }

        private void InitializeBindings()
        {
            var set = this.CreateBindingSet<RestoreSubscriptionStepView, RestoreSubscriptionStepViewModel>();
            // The message label's text is supplied by the view model rather than by resources.
            set.Bind(_message).For(v => v.StringValue).To(vm => vm.PlatformStoreSubscriptionMessage);
            set.Bind(_restoreBtn).For(v => v.Command).To(vm => vm.RestoreCommand);
            set.Bind(_lookupOrderBtn).For(v => v.Command).To(vm => vm.LookupOrderCommand);
            // Only the back command is bound, matching the bar that hides skip.
            set.Bind(_navigationView).For(v => v.BackCommand).To(vm => vm.BackCommand);
            set.Apply();
        }

        void ReleaseDesignerOutlets()
        {

        }
    }
}
