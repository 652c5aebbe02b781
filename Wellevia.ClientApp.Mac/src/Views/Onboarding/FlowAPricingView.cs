/*
 * Pricing screen of the sign-up flow, built on BasePricingView, which receives this screen's
 * storyboard outlets through the overridden properties. ApplyStyleToViews extends the view by the
 * title bar height, wraps the page controller in an OnboardingCarouselManager and creates the
 * continue buttons. InitializeBindings then binds those objects, so it must run after them. The
 * carousel image is hidden whenever the view is too short to fit it below the content; this is
 * checked before the screen appears and on every layout. Continue buttons take their command
 * argument, title and visibility from the registered IIapService and IMvxNavigationService at the
 * moment their delegates run.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Services.IapService;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Mac.Converters;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;
using System;
using System.Collections.Generic;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    [Register("FlowAPricingView")]
    public partial class FlowAPricingView : BasePricingView
    {
        public FlowAPricingView() : base(nameof(FlowAPricingView))
        {
        }

		/// <summary>
		/// Wraps the pageController and pageControlPlaceholder outlets. It is created in
		/// ApplyStyleToViews, then bound to the carousel items, the selected index and the tap
		/// command.
		/// </summary>
		private OnboardingCarouselManager _carouselManager;

        /// <summary>
        /// The height of the window's title bar and the least gap kept between the content and the
        /// carousel below it.
        /// </summary>
        private const float TitleBarHeight = 22;
        private const float GapBetweenContentViewAndCarousel = 30;

        /// <summary>
        /// The continue buttons of the screen, made in ApplyStyleToViews inside the call-to-action
        /// area.
        /// </summary>
        private const int DefaultNumberOfContinueBtn = 1;
        /// <summary>
        /// Filled in ApplyStyleToViews and indexed in InitializeBindings by loops over
        /// DefaultNumberOfContinueBtn. Both loops must keep the same bound, or indexing runs past
        /// the end of the list.
        /// </summary>
        private readonly List<RoundedButton> HomeContinueBtnMap = new List<RoundedButton>();

        /// <summary>
        /// The sign-up link the onboarding flow opened the pricing with; null when it was opened
        /// from elsewhere.
        /// </summary>
        private NavLink CalledFromOnboardingFlowA => (ViewModel as FlowAPricingViewModel)?.PostAuthNavLink;

        /// <summary>
        /// Each override hands the base class one of this storyboard's outlets, so the base logic
        /// runs on this screen's controls.
        /// </summary>
        protected override NSBox MonthlyPlanBtnContainer => monthlyPlanBtnContainer;

        protected override NSBox YearlyPlanBtnContainer => yearlyPlanBtnContainer;

        protected override NSImageView MonthlyPlanTick => monthlyPlanTick;

        protected override NSImageView YearlyPlanTick => yearlyPlanTick;

        protected override NSTextField PolicyCancellationAlertLabel => policyCancellationAlertLabel;

        protected override NSTextField MonthlyPlanPrice => monthlyPlanPrice;

        protected override NSTextField YearlyPlanPrice => yearlyPlanPrice;

        protected override ViewWithCommand YearlyPlanBtn => yearlyPlanBtn;
        protected override ViewWithCommand MonthlyPlanBtn => monthlyPlanBtn;

        protected override NSTextField YearlyDiscountLabel => yearlyDiscountLabel;

        protected override NSTextField CancelAnyTimeLabel => cancelAnyTimeLabel;

        protected override CustomAreaClickableTextField TermsAndConditionsLabel => termsAndConditionsLabel;

        protected override NSView NavigationView => navigationView;
        protected override NSTextField PolicyFreeLabel => policyFreeLabel;
        protected override NSTextField AMonthLabel => aMonthLabel;
        protected override NSTextField AYearLabel => aYearLabel;
        protected override ViewWithCommand TrialBtn => trialBtn;

        /// <summary>
        /// Checks the carousel's room before the screen shows, so its visibility matches the
        /// current window size.
        /// </summary>
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            SetImageVisibility();
        }

        /// <summary>
        /// Hides the carousel on the way out; it stays hidden until the next SetImageVisibility
        /// call on appear or layout.
        /// </summary>
        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();

            HideImageIfNeeded();
        }

        /// <summary>
        /// Runs on each layout pass, so resizing the window shows or hides the carousel again.
        /// </summary>
        public override void ViewWillLayout()
        {
            base.ViewWillLayout();

            SetImageVisibility();
        }

        protected override void ApplyStyleToViews()
        {
            base.ApplyStyleToViews();

            // Grows the view's height by TitleBarHeight and keeps its width; a view 600 points
            // high becomes 622.
            CGRect f = View.Frame;
            CGSize newSize = new CGSize(f.Width, f.Height + TitleBarHeight);
            View.SetFrameSize(newSize);

            // Must exist before InitializeBindings, which binds to this manager.
            _carouselManager = new OnboardingCarouselManager(pageController, pageControlPlaceholder);

            // With DefaultNumberOfContinueBtn at 1, this makes a single button, constructed with
            // the scrollCTA outlet.
            for (int i = 0; i < DefaultNumberOfContinueBtn; i++)
                HomeContinueBtnMap.Add(new RoundedButton(scrollCTA));
        }

        protected override void InitializeBindings()
        {
            base.InitializeBindings();

            var bindingSet = this.CreateBindingSet<FlowAPricingView, FlowAPricingViewModel>();

            // The items property is bound by its name string, one way from the view model.
            bindingSet
                .Bind(_carouselManager)
                .For(nameof(OnboardingCarouselManager.OnboardingCarouselItems))
                .To(vm => vm.OnboardingCarouselItems)
                .OneWay();

            // Two-way, so paging in the carousel writes SelectedCarouselIndex back and view-model
            // changes move the carousel.
            bindingSet
                .Bind(_carouselManager)
                .For(v => v.SelectedIndex)
                .To(vm => vm.SelectedCarouselIndex)
                .TwoWay();

            // Bound by name string to the manager's SelectItemTapCommand.
            bindingSet
                .Bind(_carouselManager)
                .For("SelectItemTapCommand")
                .To(vm => vm.SelectItemTapCommand);
            
            for (int i = 0; i < DefaultNumberOfContinueBtn; i++)
            {
                // Each iteration gets its own copy because the lambdas below run later. Capturing
                // i itself would see its value after the loop ends: 1 with one button, past the
                // list's last index of 0.
                var indexOfContinueButton = i;

                // The command is built through ToDelegate. With no IIapService registered, it runs
                // SubscribeCommand with no argument. Otherwise it passes MonthlyPlanHighlighted
                // when UnsubscribedProducts is null and its negation when not; for example,
                // monthly highlighted with products present sends false.
                bindingSet
                    .Bind(HomeContinueBtnMap[i])
                    .For(v => v.Command)
                    .ToDelegate(vm => new MvxCommand(() =>
                    {
                        if (!Mvx.IoCProvider.CanResolve<IIapService>())
                        {
                            vm.SubscribeCommand.Execute();
                            return;
                        }

                        var iapService = Mvx.IoCProvider.Resolve<IIapService>();

                        vm.SubscribeCommand.Execute(iapService.UnsubscribedProducts == null ?
                            MonthlyPlanHighlighted : !MonthlyPlanHighlighted);

                    }));

                // This delegate command writes the button title itself. Every branch of the
                // conditional yields vm.SubscribeButtonText, so the title becomes that text when
                // an IIapService resolves and is left as it was when none does.
                bindingSet
                    .Bind(HomeContinueBtnMap[i])
                    .For(v => v.StringValue)
                    .ToDelegate(vm => new MvxCommand(() =>
                    {
                        if (!Mvx.IoCProvider.CanResolve<IIapService>())
                        {
                            return;
                        }

                        var iapService = Mvx.IoCProvider.Resolve<IIapService>();

                        HomeContinueBtnMap[indexOfContinueButton].StringValue = iapService.UnsubscribedProducts == null ?
                            (MonthlyPlanHighlighted ? vm.SubscribeButtonText : vm.SubscribeButtonText) :
                            vm.SubscribeButtonText;
                    }));

                // Also set through a delegate command: with no IMvxNavigationService registered,
                // Hidden is left unchanged. Otherwise NsBoolToVisibilityValueConverter turns
                // whether back navigation is impossible into the bool assigned to Hidden, using as
                // its parameter whether the screen was opened outside the onboarding flow.
                bindingSet
                    .Bind(HomeContinueBtnMap[i])
                    .For(v => v.Hidden)
                    .ToDelegate(vm => new MvxCommand(() =>
                    {
                        var visibilityValueConverter = new NsBoolToVisibilityValueConverter();

                        if (!Mvx.IoCProvider.CanResolve<IMvxNavigationService>())
                        {
                            return;
                        }

                        var navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();

                        HomeContinueBtnMap[indexOfContinueButton].Hidden =
                            (bool) visibilityValueConverter.Convert(
                                value: (bool) !navigationService.CanNavigateBack,
                                targetType: typeof(NSBox),
                                parameter: (CalledFromOnboardingFlowA == null),
                                culture: null);
                    }));
            }

            // The trial button exposes the free-trial-days text as its accessibility label and
            // gets SubscribeCommand as its command.
            bindingSet
                .Bind(TrialBtn)
                .For(v => v.AccessibilityLabel)
                .To(vm => vm.FreeTrialDaysLabel);

            bindingSet
                .Bind(TrialBtn)
                .For(v => v.Command)
                .To(vm => vm.SubscribeCommand);

            // The restore-subscription and login links each show underlined text from the view
            // model and get its command as their NavigateCommand.
            bindingSet
                .Bind(txtFldRestoreSubscription)
                .For(v => v.UnderlinedText)
                .To(vm => vm.RestoreSubscriptionLabel);

            bindingSet
                .Bind(txtFldRestoreSubscription)
                .For(v => v.NavigateCommand)
                .To(vm => vm.RestoreSubscriptionCommand);

            bindingSet
                .Bind(txtFldLogin)
                .For(v => v.UnderlinedText)
                .To(vm => vm.LoginButtonTitle);

            bindingSet
                .Bind(txtFldLogin)
                .For(v => v.NavigateCommand)
                .To(vm => vm.LoginCommand);

            // Bindings take effect only here, after every one is registered.
            bindingSet.Apply();
        }

        /// <summary>
        /// Hides the per-month and per-year labels for any carousel index above 0. Index 0 shows
        /// them; index 2 hides both.
        /// </summary>
        private void OnCarouselItemSelected(object sender, int selectedIndex)
        {
            aMonthLabel.Hidden = selectedIndex > 0;
            aYearLabel.Hidden = selectedIndex > 0;
        }

        /// <summary>
        /// Shows the carousel only when the frame height is at least the fitting height plus
        /// TitleBarHeight plus the gap. A fitting height of 500 needs a frame of 552, so a 540
        /// frame hides it and a 560 frame shows it.
        /// </summary>
        private void SetImageVisibility()
        {
            var frameHeight = View.Frame.Height;
            var contentHeight = View.FittingSize.Height;

            if (frameHeight >= (contentHeight + TitleBarHeight + GapBetweenContentViewAndCarousel))
            {
                UnhideImageIfNeeded();
            }
            else
            {
                HideImageIfNeeded();
            }
        }

        /// <summary>
        /// Hides the gap view together with the page controller's view, so the spacing disappears
        /// along with the carousel.
        /// </summary>
        private void HideImageIfNeeded()
        {
            viewCarouselImageGap.Hidden = true;
            pageController.View.Hidden = true;
        }

        /// <summary>
        /// Shows both views again together, mirroring HideImageIfNeeded.
        /// </summary>
        private void UnhideImageIfNeeded()
        {
            viewCarouselImageGap.Hidden = false;
            pageController.View.Hidden = false;
        }

        /// <summary>
        /// Outlets connected from the storyboard; most reach BasePricingView through the overrides
        /// above.
        /// </summary>
        [Outlet]
        AppKit.NSTextField aMonthLabel { get; set; }

        [Outlet]
        AppKit.NSTextField aYearLabel { get; set; }

        [Outlet]
        AppKit.NSTextField cancelAnyTimeLabel { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand monthlyPlanBtn { get; set; }

        [Outlet]
        AppKit.NSBox monthlyPlanBtnContainer { get; set; }

        [Outlet]
        AppKit.NSTextField monthlyPlanPrice { get; set; }

        [Outlet]
        AppKit.NSImageView monthlyPlanTick { get; set; }

        [Outlet]
        AppKit.NSView navigationView { get; set; }

        [Outlet]
        AppKit.NSPageController pageController { get; set; }

        [Outlet]
        AppKit.NSView pageControlPlaceholder { get; set; }

        [Outlet]
        AppKit.NSTextField policyCancellationAlertLabel { get; set; }

        [Outlet]
        AppKit.NSTextField policyFreeLabel { get; set; }

        [Outlet]
        AppKit.NSScrollView scrollCTA { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.TextViews.CustomAreaClickableTextField termsAndConditionsLabel { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand trialBtn { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.TextViews.CustomAreaClickableTextField txtFldLogin { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.TextViews.CustomAreaClickableTextField txtFldRestoreSubscription { get; set; }

        [Outlet]
        AppKit.NSView viewCarouselImageGap { get; set; }

        [Outlet]
        AppKit.NSTextField yearlyDiscountLabel { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand yearlyPlanBtn { get; set; }

        [Outlet]
        AppKit.NSBox yearlyPlanBtnContainer { get; set; }

        [Outlet]
        AppKit.NSTextField yearlyPlanPrice { get; set; }

        [Outlet]
        AppKit.NSImageView yearlyPlanTick { get; set; }

        /// <summary>
        /// Disposes every outlet that is set and nulls its property; null outlets are skipped, so
        /// repeated calls do nothing more.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (aMonthLabel != null) {
                aMonthLabel.Dispose ();
                aMonthLabel = null;
            }

            if (aYearLabel != null) {
                aYearLabel.Dispose ();
                aYearLabel = null;
            }

            if (cancelAnyTimeLabel != null) {
                cancelAnyTimeLabel.Dispose ();
                cancelAnyTimeLabel = null;
            }

            if (monthlyPlanBtn != null) {
                monthlyPlanBtn.Dispose ();
                monthlyPlanBtn = null;
            }

            if (monthlyPlanBtnContainer != null) {
                monthlyPlanBtnContainer.Dispose ();
                monthlyPlanBtnContainer = null;
            }

            if (monthlyPlanPrice != null) {
                monthlyPlanPrice.Dispose ();
                monthlyPlanPrice = null;
            }

            if (monthlyPlanTick != null) {
                monthlyPlanTick.Dispose ();
                monthlyPlanTick = null;
            }

            if (navigationView != null) {
                navigationView.Dispose ();
                navigationView = null;
            }

            if (pageController != null) {
                pageController.Dispose ();
                pageController = null;
            }

            if (pageControlPlaceholder != null) {
                pageControlPlaceholder.Dispose ();
                pageControlPlaceholder = null;
            }

            if (policyCancellationAlertLabel != null) {
                policyCancellationAlertLabel.Dispose ();
                policyCancellationAlertLabel = null;
            }

            if (policyFreeLabel != null) {
                policyFreeLabel.Dispose ();
                policyFreeLabel = null;
            }

            if (scrollCTA != null) {
                scrollCTA.Dispose ();
                scrollCTA = null;
            }

            if (termsAndConditionsLabel != null) {
                termsAndConditionsLabel.Dispose ();
                termsAndConditionsLabel = null;
            }

            if (trialBtn != null) {
                trialBtn.Dispose ();
                trialBtn = null;
            }

            if (txtFldLogin != null) {
                txtFldLogin.Dispose ();
                txtFldLogin = null;
            }

            if (txtFldRestoreSubscription != null) {
                txtFldRestoreSubscription.Dispose ();
                txtFldRestoreSubscription = null;
            }

            if (viewCarouselImageGap != null) {
                viewCarouselImageGap.Dispose ();
                viewCarouselImageGap = null;
            }

            if (yearlyDiscountLabel != null) {
                yearlyDiscountLabel.Dispose ();
                yearlyDiscountLabel = null;
            }

            if (yearlyPlanBtn != null) {
                yearlyPlanBtn.Dispose ();
                yearlyPlanBtn = null;
            }

            if (yearlyPlanBtnContainer != null) {
                yearlyPlanBtnContainer.Dispose ();
                yearlyPlanBtnContainer = null;
            }

            if (yearlyPlanPrice != null) {
                yearlyPlanPrice.Dispose ();
                yearlyPlanPrice = null;
            }

            if (yearlyPlanTick != null) {
                yearlyPlanTick.Dispose ();
                yearlyPlanTick = null;
            }
        }
    }
}
