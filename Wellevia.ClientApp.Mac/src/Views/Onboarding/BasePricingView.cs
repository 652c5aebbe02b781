/*
 * Abstract base for the onboarding pricing screens. Each subclass supplies its layout's controls
 * through the abstract properties. The base puts a navigation bar into the placeholder and binds
 * the controls to BasePricingViewModel. ViewDidLoad creates the OnboardingNavigationView, then
 * calls the virtual ApplyStyleToViews and InitializeBindings in that order, so subclasses can
 * extend either step. The chosen plan arrives through the SelectedPlan setter, which records it in
 * _selectedPlan and updates the two ticks.
 */
using AppKit;
using CoreGraphics;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;
using Wellevia.ClientApp.Mac.Views.Onboarding;
using Wellevia.Shared;
using Foundation;
using MvvmCross.Plugin.Color.Platforms.Mac;
using MvvmCross.Platforms.Mac.Binding.BindingContext;
using MvvmCross.Binding.BindingContext;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    public abstract class BasePricingView : BaseOnboardingView
    {
        /// <summary>
        /// Subclasses map these to their nib outlets. The SelectedPlan setter dereferences
        /// MonthlyPlanTick and YearlyPlanTick, so both must be set before the first plan is pushed.
        /// </summary>
        protected abstract NSBox MonthlyPlanBtnContainer { get; }
        protected abstract NSBox YearlyPlanBtnContainer { get; }
        protected abstract NSImageView MonthlyPlanTick { get; }
        protected abstract NSImageView YearlyPlanTick { get; }
        protected abstract NSTextField PolicyCancellationAlertLabel { get; }
        protected abstract NSTextField MonthlyPlanPrice { get; }
        protected abstract NSTextField YearlyPlanPrice { get; }
        protected abstract ViewWithCommand YearlyPlanBtn { get; }
        protected abstract ViewWithCommand MonthlyPlanBtn { get; }
        protected abstract NSTextField YearlyDiscountLabel { get; }
        protected abstract NSTextField CancelAnyTimeLabel { get; }
        protected abstract CustomAreaClickableTextField TermsAndConditionsLabel { get; }
        protected abstract NSView NavigationView { get; }
        protected abstract NSTextField PolicyFreeLabel { get; }
        protected abstract NSTextField AMonthLabel { get; }
        protected abstract NSTextField AYearLabel { get; }
        protected abstract ViewWithCommand TrialBtn { get; }

        private OnboardingNavigationView _navigationView;
        private RoundedButton _startFreeTrialBtn;
        /// <summary>
        /// Holds the last plan pushed through SelectedPlan and is read by MonthlyPlanHighlighted.
        /// </summary>
        private SubscriptionType _selectedPlan;

        /// <summary>
        /// Write-only so a binding can push the chosen plan into the view; the chosen plan shows
        /// its tick.
        /// </summary>
        public SubscriptionType SelectedPlan
        {
            set
            {
                _selectedPlan = value;
                // For example, Yearly hides the monthly tick and shows the yearly one, and a value
                // that is neither plan hides both ticks.
                MonthlyPlanTick.Hidden = value != SubscriptionType.Monthly;
                YearlyPlanTick.Hidden = value != SubscriptionType.Yearly;
            }
        }

        /// <summary>
        /// Whether the monthly plan is the one chosen.
        /// </summary>
        protected bool MonthlyPlanHighlighted => _selectedPlan == SubscriptionType.Monthly;

        protected BasePricingView(string nibName) : base(nibName)
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // The back and skip bar sits in the layout's navigation placeholder.
            _navigationView = new OnboardingNavigationView();
            // The bar is created even when the subclass gives no placeholder, because
            // InitializeBindings binds to it unconditionally.
            NavigationView?.AddSubviewFillXY(_navigationView);

            ApplyStyleToViews();
            // Must run after the bar is created, since four of the bindings target
            // _navigationView.
            InitializeBindings();
        }

        /// <summary>
        /// Empty hook for subclasses to style their own controls.
        /// </summary>
        protected virtual void ApplyStyleToViews()
        {
        }

        /// <summary>
        /// The plans: each price, the yearly discount, the plan buttons and the chosen plan.
        /// </summary>
        protected virtual void InitializeBindings()
        {
            var set = this.CreateBindingSet<BasePricingView, BasePricingViewModel>();
            set.Bind(MonthlyPlanPrice).For(v => v.StringValue).To(vm => vm.MonthlyPrice);
            set.Bind(YearlyPlanPrice).For(v => v.StringValue).To(vm => vm.YearlyPrice);
            set.Bind(YearlyDiscountLabel).For(v => v.StringValue).To(vm => vm.YearlyDiscount);
            set.Bind(MonthlyPlanBtn).For(v => v.Command).To(vm => vm.ChooseMonthlyPlanCommand);
            set.Bind(YearlyPlanBtn).For(v => v.Command).To(vm => vm.ChooseYearlyPlanCommand);
            // Bound by property name because SelectedPlan has no getter, so a lambda such as v =>
            // v.SelectedPlan would not compile.
            set.Bind(this).For(nameof(SelectedPlan)).To(vm => vm.SelectedSubscriptionType);
            set.Bind(_navigationView).For(v => v.BackCommand).To(vm => vm.BackCommand);
            // Back and skip visibility follow the view model's BackCanBeExecuted and
            // SkipCanBeExecuted values.
            set.Bind(_navigationView).For(v => v.ShowBack).To(vm => vm.BackCanBeExecuted);
            set.Bind(_navigationView).For(v => v.SkipCommand).To(vm => vm.SkipCommand);
            set.Bind(_navigationView).For(v => v.ShowSkip).To(vm => vm.SkipCanBeExecuted);
            // None of the bindings described above take effect until Apply runs.
            set.Apply();
        }
    }
}
