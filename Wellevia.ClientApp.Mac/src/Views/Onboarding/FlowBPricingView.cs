/*
 * The flow B pricing screen, loaded from the FlowBPricingView nib. Outlet setters store the nib's
 * controls in private fields. The overridden properties hand those fields to BasePricingView,
 * which adds the navigation bar and binds prices, discount, plan buttons and the chosen plan.
 * InitializeBindings runs those base bindings first, then binds the free-trial button and the
 * restore button against FlowBPricingViewModel.
 */
using AppKit;
using MvvmCross.Binding.BindingContext;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    [Register(nameof(FlowBPricingView))]
    public class FlowBPricingView : BasePricingView
    {
        public FlowBPricingView() : base(nameof(FlowBPricingView))
        {
        }

        /// <summary>
        /// Backing fields for the outlets below. Each stays null until the nib loads and the
        /// runtime calls the matching setter.
        /// </summary>
        private NSTextField _aMonthLabel;

        private NSTextField _aYearLabel;

        private NSTextField _cancelAnyTimeLabel;

        private MvxCachedImageView _imgCover;

        private ViewWithCommand _monthlyPlanBtn;

        private NSBox _monthlyPlanContainer;

        private NSTextField _monthlyPlanPrice;

        private NSImageView _monthlyPlanTick;

        private NSView _navigationView;

        private ViewWithCommand _restoreBtn;

        private NSTextField _restoreLabel;

        private NSScrollView _scrollCTA;

        private CustomAreaClickableTextField _termsAndConditionLabel;

        private NSTextField _termsDescription;

        private ViewWithCommand _trialBtnContainer;

        private NSTextField _trialIsFreeLabel;

        private NSTextField _unlockLabel;

        private NSView _viewCarouselImageGap;

        private ViewWithCommand _yearlyPlanBtn;

        private NSBox _yearlyPlanContainer;

        private NSTextField _yearlyPlanDiscount;

        private NSTextField _yearlyPlanPrice;

        private NSImageView _yearlyPlanTick;

        protected new FlowBPricingViewModel TypedViewModel { get; }
        /// <summary>
        /// These read the outlet fields on every call, so before the nib has loaded they return
        /// null.
        /// </summary>
        protected override NSBox MonthlyPlanBtnContainer => _monthlyPlanContainer;

        protected override NSBox YearlyPlanBtnContainer => _yearlyPlanContainer;

        protected override NSImageView MonthlyPlanTick => _monthlyPlanTick;

        protected override NSImageView YearlyPlanTick => _yearlyPlanTick;

        /// <summary>
        /// Not assigned anywhere in this class, so this returns null, like PolicyFreeLabel below.
        /// </summary>
        protected override NSTextField PolicyCancellationAlertLabel { get; }

        protected override NSTextField MonthlyPlanPrice => _monthlyPlanPrice;

        protected override NSTextField YearlyPlanPrice => _yearlyPlanPrice;

        protected override ViewWithCommand YearlyPlanBtn => _yearlyPlanBtn;

        protected override ViewWithCommand MonthlyPlanBtn => _monthlyPlanBtn;

        protected override NSTextField YearlyDiscountLabel => _yearlyPlanDiscount;

        protected override NSTextField CancelAnyTimeLabel => _cancelAnyTimeLabel;

        protected override CustomAreaClickableTextField TermsAndConditionsLabel => _termsAndConditionLabel;

        protected override NSView NavigationView => _navigationView;

        protected override NSTextField PolicyFreeLabel { get; }

        protected override NSTextField AMonthLabel => _aMonthLabel;

        protected override NSTextField AYearLabel => _aYearLabel;

        /// <summary>
        /// The trial container serves as the base's TrialBtn and is the same object bound to
        /// SubscribeCommand in InitializeBindings.
        /// </summary>
        protected override ViewWithCommand TrialBtn => _trialBtnContainer;

        /// <summary>
        /// Each outlet is write-only. The runtime sets it from the nib connection of the same name,
        /// and code reads the value through the underscore field.
        /// </summary>
        [Outlet]
        private NSTextField aMonthLabel
        {
            set => _aMonthLabel = value;
        }

        [Outlet]
        private NSTextField aYearLabel
        {
            set => _aYearLabel = value;
        }

        [Outlet]
        private NSTextField cancelAnyTimeLabel
        {
            set => _cancelAnyTimeLabel = value;
        }

        [Outlet]
        private MvxCachedImageView imgCover
        {
            set => _imgCover = value;
        }

        [Outlet]
        private ViewWithCommand monthlyPlanBtn
        {
            set => _monthlyPlanBtn = value;
        }

        [Outlet]
        private NSBox monthlyPlanContainer
        {
            set => _monthlyPlanContainer = value;
        }

        [Outlet]
        private NSTextField monthlyPlanPrice
        {
            set => _monthlyPlanPrice = value;
        }

        [Outlet]
        private NSImageView monthlyPlanTick
        {
            set => _monthlyPlanTick = value;
        }

        /// <summary>
        /// The nib placeholder that BasePricingView fills with its OnboardingNavigationView,
        /// reached through the NavigationView override.
        /// </summary>
        [Outlet]
        private NSView navigationView
        {
            set => _navigationView = value;
        }

        [Outlet]
        private ViewWithCommand restoreBtn
        {
            set => _restoreBtn = value;
        }

        [Outlet]
        private NSTextField restoreLabel
        {
            set => _restoreLabel = value;
        }

        [Outlet]
        private NSScrollView scrollCTA
        {
            set => _scrollCTA = value;
        }

        [Outlet]
        private CustomAreaClickableTextField termsAndConditionLabel
        {
            set => _termsAndConditionLabel = value;
        }

        [Outlet]
        private NSTextField termsDescription
        {
            set => _termsDescription = value;
        }

        [Outlet]
        private ViewWithCommand trialBtnContainer
        {
            set => _trialBtnContainer = value;
        }

        [Outlet]
        private NSTextField trialIsFreeLabel
        {
            set => _trialIsFreeLabel = value;
        }

        [Outlet]
        private NSTextField unlockLabel
        {
            set => _unlockLabel = value;
        }

        [Outlet]
        private NSView viewCarouselImageGap
        {
            set => _viewCarouselImageGap = value;
        }

        [Outlet]
        private ViewWithCommand yearlyPlanBtn
        {
            set => _yearlyPlanBtn = value;
        }

        [Outlet]
        private NSBox yearlyPlanContainer
        {
            set => _yearlyPlanContainer = value;
        }

        [Outlet]
        private NSTextField yearlyPlanDiscount
        {
            set => _yearlyPlanDiscount = value;
        }

        [Outlet]
        private NSTextField yearlyPlanPrice
        {
            set => _yearlyPlanPrice = value;
        }

        [Outlet]
        private NSImageView yearlyPlanTick
        {
            set => _yearlyPlanTick = value;
        }

        public override void ViewWillLayout()
        {
        }

        /// <summary>
        /// Adds no styling, so the controls keep what the nib gives them.
        /// </summary>
        protected override void ApplyStyleToViews()
        {
        }

        protected override void InitializeBindings()
        {
            // Base bindings come first, covering prices, discount, plan buttons, the chosen plan
            // and the navigation bar, so this set only adds the trial and restore controls.
            base.InitializeBindings();

            // The set is typed to this subclass and FlowBPricingViewModel so the lambdas can name
            // their members, and the bound view model needs those properties.
            var set = this.CreateBindingSet<FlowBPricingView, FlowBPricingViewModel>();
            // The trial button's accessibility label carries the free-trial days text, so
            // assistive technology can announce the trial length.
            set.Bind(_trialBtnContainer).For(v => v.AccessibilityLabel).To(vm => vm.FreeTrialDaysLabel);
            // Clicking the trial container starts the subscription rather than choosing a plan.
            set.Bind(_trialBtnContainer).For(v => v.Command).To(vm => vm.SubscribeCommand);
            set.Bind(_restoreBtn).For(v => v.Command).To(vm => vm.RestoreSubscriptionCommand);
            set.Apply();
        }

        void SetImageVisibility()
        {
        }

        void HideImageIfNeeded()
        {
        }

        void UnhideImageIfNeeded()
        {
        }

        void ReleaseDesignerOutlets()
        {

        }
    }
}
