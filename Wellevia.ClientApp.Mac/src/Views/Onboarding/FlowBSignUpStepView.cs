/*
 * Sets up the onboarding sign-up screen once its designer-built controls are connected. Outlet
 * setters store each control in a private field; ViewDidLoad then builds the navigation bar, fills
 * label text from AppResource and binds controls to FlowBSignUpStepViewModel. Control flows one
 * way. Taps on the email sign-up view, the restore view and the navigation back and skip buttons
 * run view-model commands, and the login text field takes its source from the view model. Outlets
 * must be set before ViewDidLoad runs, because both setup steps read the outlet fields.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.Models.Cms;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.Macros;
using Wellevia.ClientApp.Mac.Services;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.RoundedButtonControl.Settings;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;
using System.Collections.Generic;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    /// <summary>
    /// The registered name must match the name the view is loaded by from the interface file.
    /// </summary>
    [Register("FlowBSignUpStepView")]
    public class FlowBSignUpStepView : BaseOnboardingView
    {
        /// <summary>
        /// Drives the promotional carousel; it is the page controller delegate and reports page
        /// changes through OnPageSelected.
        /// </summary>
        [M(Log = LoggingFlags.General)] private OnboardingCarouselManager _carouselManager;
        /// <summary>
        /// Created in CreateAndApplyStyleToView rather than by an outlet, so it is null until
        /// ViewDidLoad reaches that step.
        /// </summary>
        [M(Log = LoggingFlags.General)] private OnboardingNavigationView _navigationView;
        /// <summary>
        /// Kept in a field so the delegate stays referenced for as long as the view uses it.
        /// </summary>
        private LoginButtonsPageConrollerDelegate _authPageConrollerDelegate;
        private IList<LoginButtonItem> _loginButtonItems;
        /// <summary>
        /// Set through IsChinaCulture.
        /// </summary>
        private bool _isChinaCulture;
        /// <summary>
        /// This field and the ones below are filled only by the matching setters in the Outlets
        /// region. Each outlet member name must match its connection in the interface file.
        /// </summary>
        private NSPageController _authButtonsPageController;
        private NSButton _btnAuthPageLeft;
        private NSButton _btnAuthPageRight;
        private NSTextField _freeDaysLabel;
        private WelleviaTextField _lblOr;
        private NSTextField _lblRestore;
        private WelleviaTextField _lblSignupEmail;
        private NSView _navigationViewPlaceholder;
        private NSPageController _pageController;
        private NSView _pageIndicatorPlaceholder;
        private ViewWithCommand _restore;
        private NSScrollView _scrollCTA;
        private NSTextField _signupLabel;
        private NSTextField _startLabel;
        private CustomAreaClickableTextField _txtFldLogin;
        private NSView _viewCarouselImageGap;
        private ViewWithCommand _viewCommandSignupEmail;

        /// <summary>
        /// Calls only the base constructor; view setup waits for ViewDidLoad, when the outlets are
        /// connected.
        /// </summary>
        [M(Log = LoggingFlags.General)] public FlowBSignUpStepView() : base()
        {
        }

        /// <summary>
        /// Write-only and meant to be set through bindings; the items feed the sign-up buttons page
        /// controller.
        /// </summary>
        [M(Log = LoggingFlags.Bindings)]
        public IList<LoginButtonItem> SignupButtomItems {
            set
            {
            }
        }

        /// <summary>
        /// Write-only and meant to be set through bindings.
        /// </summary>
        [M(Log = LoggingFlags.Bindings)]
        public bool IsChinaCulture {
            set
            {
            }
        }

        #region LifeCycle

        [M(Log = LoggingFlags.General | LoggingFlags.MacOs)]
        public override void ViewDidLoad()
        {
            // The base call comes first, so this view's own setup runs after the base class's load
            // work.
            base.ViewDidLoad();

            // This must come before InitializeBindings. It creates _navigationView, which
            // InitializeBindings then binds for BackCommand and SkipCommand, and that field is
            // still null before this call.
            CreateAndApplyStyleToView();
            InitializeBindings();
        }

        [M(Log = LoggingFlags.General | LoggingFlags.MacOs)]
        public override void ViewWillAppear()
        {
        }

        [M(Log = LoggingFlags.General | LoggingFlags.MacOs)]
        public override void ViewWillDisappear()
        {
        }

        [M(Log = LoggingFlags.General | LoggingFlags.MacOs)]
        public override void ViewWillLayout()
        {
        }

        #endregion LifeCycle


        [M(Log = LoggingFlags.General)]
        private void CreateAndApplyStyleToView()
        {
            // ShowBack is set in the object initializer, before the view is added to the
            // placeholder.
            _navigationView = new OnboardingNavigationView { ShowBack = true };
            // _navigationViewPlaceholder comes from its outlet, so that outlet must be connected
            // before ViewDidLoad.
            _navigationViewPlaceholder.AddSubviewFillXY(_navigationView);
            // Label text is set in code from AppResource, so any text the interface file holds for
            // these labels is replaced at load.
            _lblSignupEmail.StringValue = AppResource.SignUpWithEmail;
            _lblOr.StringValue = AppResource.Or;
            _lblRestore.StringValue = AppResource.RestoreSubscription;
        }

        [M(Log = LoggingFlags.Bindings)]
        private void InitializeBindings()
        {
            // The generic arguments tie the expressions on the right to FlowBSignUpStepViewModel;
            // the bindings resolve against the view model in this view's binding context.
            var set = this.CreateBindingSet<FlowBSignUpStepView, FlowBSignUpStepViewModel>();
            // Tapping the email sign-up view runs SignupCommand through the view's Command
            // property.
            set.Bind(_viewCommandSignupEmail).For(v => v.Command).To(vm => vm.SignupCommand);
            set.Bind(_restore).For(v => v.Command).To(vm => vm.RestoreSubscriptionCommand);
            // Binds Source by its name as a string; nameof keeps that string in step with the
            // member if it is renamed.
            set.Bind(_txtFldLogin).For(nameof(CustomAreaClickableTextField.Source)).To(vm => vm.AlreadyHaveAccountSource);
            // Back and skip taps on the navigation view run the view model's BackCommand and
            // SkipCommand.
            set.Bind(_navigationView).For(v => v.BackCommand).To(vm => vm.BackCommand);
            set.Bind(_navigationView).For(v => v.SkipCommand).To(vm => vm.SkipCommand);
            // Apply creates the bindings collected in the set; without it, none of the Bind calls
            // above take effect.
            set.Apply();
        }

        #region Methods

        /// <summary>
        /// Matches EventHandler&lt;int&gt;, so it can subscribe to OnPageSelected; selectedIndex is
        /// the carousel page index.
        /// </summary>
        [M(Log = LoggingFlags.General)]
        private void OnCarouselItemSelected(object sender, int selectedIndex)
        {
        }

        [M(Log = LoggingFlags.General)]
        private void FillPageControllerWithLoginButtonItems()
        {
        }

        [M(Log = LoggingFlags.Bindings)]
        private void SetImageVisibility()
        {
        }

        [M(Log = LoggingFlags.General)]
        private void HideImageIfNeeded()
        {
        }

        [M(Log = LoggingFlags.General)]
        private void UnhideImageIfNeeded()
        {
        }

        #endregion Methods

        #region Outlets

        /// <summary>
        /// Outlet setters are write-only; the designer assigns them when the view loads.
        /// </summary>
        [Outlet]
        [M(Log = LoggingFlags.IBOutlets)]
        private NSPageController authButtonsPageController {
            set
            {
                _authButtonsPageController = value;
            }
        }

        [Outlet]
        [M(Log = LoggingFlags.IBOutlets)]
        private NSButton btnAuthPageLeft {
            set
            {
                _btnAuthPageLeft = value;
            }
        }

        [Outlet]
        [M(Log = LoggingFlags.IBOutlets)]
        private NSButton btnAuthPageRight {
            set
            {
                _btnAuthPageRight = value;
            }
        }

        [Outlet]
        [M(Log = LoggingFlags.IBOutlets)]
        private NSTextField freeDaysLabel {
            set
            {
                _freeDaysLabel = value;
            }
        }

        [Outlet]
        [M(Log = LoggingFlags.IBOutlets)]
        private WelleviaTextField lblOr {
            set
            {
                _lblOr = value;
            }
        }

        [Outlet]
        [M(Log = LoggingFlags.IBOutlets)]
        private NSTextField lblRestore {
            set
            {
                _lblRestore = value;
            }
        }

        [Outlet]
        [M(Log = LoggingFlags.IBOutlets)]
        private WelleviaTextField lblSignupEmail {
            set
            {
                _lblSignupEmail = value;
            }
        }

        [Outlet]
        [M(Log = LoggingFlags.IBOutlets)]
        private NSView navigationViewPlaceholder {
            set
            {
                _navigationViewPlaceholder = value;
            }
        }

        [Outlet]
        [M(Log = LoggingFlags.IBOutlets)]
        private NSPageController pageController {
            set
            {
                _pageController = value;
            }
        }

        [Outlet]
        [M(Log = LoggingFlags.IBOutlets)]
        private NSView pageIndicatorPlaceholder {
            set
            {
                _pageIndicatorPlaceholder = value;
            }
        }

        /// <summary>
        /// _restore is the binding target for RestoreSubscriptionCommand, so the restore tap
        /// reaches the view model only if this outlet is connected.
        /// </summary>
        [Outlet]
        [M(Log = LoggingFlags.IBOutlets)]
        private ViewWithCommand restore {
            set
            {
                _restore = value;
            }
        }

        [Outlet]
        [M(Log = LoggingFlags.IBOutlets)]
        private NSScrollView scrollCTA {
            set
            {
                _scrollCTA = value;
            }
        }

        [Outlet]
        [M(Log = LoggingFlags.IBOutlets)]
        private NSTextField signupLabel {
            set
            {
                _signupLabel = value;
            }
        }

        [Outlet]
        [M(Log = LoggingFlags.IBOutlets)]
        private NSTextField startLabel {
            set
            {
                _startLabel = value;
            }
        }

        /// <summary>
        /// The field keeps the CustomAreaClickableTextField type, so InitializeBindings can bind
        /// its Source member by name.
        /// </summary>
        [Outlet]
        [M(Log = LoggingFlags.IBOutlets)]
        private CustomAreaClickableTextField txtFldLogin {
            set
            {
                _txtFldLogin = value;
            }
        }

        [Outlet]
        [M(Log = LoggingFlags.IBOutlets)]
        private NSView viewCarouselImageGap {
            set
            {
                _viewCarouselImageGap = value;
            }
        }

        /// <summary>
        /// Its field is the binding target for SignupCommand, so this outlet must be connected for
        /// the email sign-up tap to reach the view model.
        /// </summary>
        [Outlet]
        [M(Log = LoggingFlags.IBOutlets)]
        private ViewWithCommand viewCommandSignupEmail {
            set
            {
                _viewCommandSignupEmail = value;
            }
        }

        #endregion Outlets

        /// <summary>
        /// Counterpart to the outlet setters, used when the view is torn down.
        /// </summary>
        [M(Log = LoggingFlags.IBOutlets)]
        private void ReleaseDesignerOutlets()
        {
        }
    }
}
