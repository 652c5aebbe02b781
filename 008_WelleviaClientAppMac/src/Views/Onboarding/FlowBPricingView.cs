using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    /// <summary>
    /// Registered under its own class name so the nib and the Objective-C runtime can find this
    /// view by the same string.
    /// </summary>
    [Register(nameof(FlowBPricingView))]
    public class FlowBPricingView : BasePricingView
    {
        public FlowBPricingView() : base(nameof(FlowBPricingView))
        {
        }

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

        /// <summary>
        /// Hides the base TypedViewModel with the flow-specific type; code typed as BasePricingView
        /// still sees the base member, not this one.
        /// </summary>
        protected new FlowBPricingViewModel TypedViewModel { get; }
        /// <summary>
        /// The abstract members of BasePricingView are filled here so the shared pricing logic
        /// works on this layout's controls.
        /// </summary>
        protected override NSBox MonthlyPlanBtnContainer { get; }

        protected override NSBox YearlyPlanBtnContainer { get; }

        protected override NSImageView MonthlyPlanTick { get; }

        protected override NSImageView YearlyPlanTick { get; }

        protected override NSTextField PolicyCancellationAlertLabel { get; }

        protected override NSTextField MonthlyPlanPrice { get; }

        protected override NSTextField YearlyPlanPrice { get; }

        protected override ViewWithCommand YearlyPlanBtn { get; }

        protected override ViewWithCommand MonthlyPlanBtn { get; }

        protected override NSTextField YearlyDiscountLabel { get; }

        protected override NSTextField CancelAnyTimeLabel { get; }

        protected override CustomAreaClickableTextField TermsAndConditionsLabel { get; }

        protected override NSView NavigationView { get; }

        protected override NSTextField PolicyFreeLabel { get; }

        protected override NSTextField AMonthLabel { get; }

        protected override NSTextField AYearLabel { get; }

        protected override ViewWithCommand TrialBtn { get; }

        /// <summary>
        /// Outlets are write-only: the nib loader sets each through its Objective-C name, and the
        /// code reads only the backing field.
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

        /// <summary>
        /// The cover image is an MvxCachedImageView, so its source can be bound through MvvmCross
        /// rather than set by hand.
        /// </summary>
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
        /// This outlet is the placeholder container in the nib, separate from the NavigationView
        /// override that the base class reads.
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

        /// <summary>
        /// Called before every layout pass, so any work added here runs repeatedly and should stay
        /// cheap.
        /// </summary>
        public override void ViewWillLayout()
        {
        }

        /// <summary>
        /// Overrides the base hook so this layout can style its own controls.
        /// </summary>
        protected override void ApplyStyleToViews()
        {
        }

        /// <summary>
        /// Overrides the base hook so bindings specific to this flow can be added.
        /// </summary>
        protected override void InitializeBindings()
        {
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

        /// <summary>
        /// Named like the designer cleanup method for outlets, which are set only by the nib
        /// loader.
        /// </summary>
        void ReleaseDesignerOutlets()
        {

        }
    }
}
