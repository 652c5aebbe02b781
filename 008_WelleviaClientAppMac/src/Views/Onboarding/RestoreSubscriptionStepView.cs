using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using MvvmCross.Platforms.Mac.Binding.BindingContext;
using CoreGraphics;
using Wellevia.ClientApp.Mac.Views.Onboarding;
using Wellevia.ClientApp.Mac.Extensions;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    /// <summary>
    /// Registered under its class name, which also matches the nib name given to the base
    /// constructor.
    /// </summary>
    [Register(nameof(RestoreSubscriptionStepView))]
    public class RestoreSubscriptionStepView : BaseOnboardingView
    {
        /// <summary>
        /// Navigation view built in code; the nib outlet is kept apart in _navigationViewOutlet.
        /// </summary>
        OnboardingNavigationView _navigationView;
        RoundedButton _restoreBtn;

        private NSTextField _message;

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
            // The outlet named navigationView writes to _navigationViewOutlet so it does not clash
            // with the navigation view built in code.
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

        /// <summary>
        /// The nib name string must match the nib file, or the view cannot load.
        /// </summary>
        public RestoreSubscriptionStepView() : base("RestoreSubscriptionStepView")
        {
        }

        public override void ViewDidLoad()
        {

        }

        private void CreateAndApplyStyleToView()
        {

        }

        private void InitializeBindings()
        {

        }

        void ReleaseDesignerOutlets()
        {

        }
    }
}
