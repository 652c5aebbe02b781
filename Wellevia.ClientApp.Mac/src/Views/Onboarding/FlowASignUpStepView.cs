using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.Services;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    [Register("FlowASignUpStepView")]
    public class FlowASignUpStepView : BaseOnboardingView
    {
        private InterimAuthView _authView;
        private NSView _authViewContainer;

        public FlowASignUpStepView()
        {
#if DEBUG
            Log.V($"{GetType()} ctor");
#endif
        }

        protected FlowASignUpStepViewModel TypedViewModel => (FlowASignUpStepViewModel) ViewModel;

        public override void ViewDidLoad()
        {
#if DEBUG
            Log.V($"{GetType()} {nameof(ViewDidLoad)}");
#endif
            base.ViewDidLoad();

            InitialeziViews();
            InitializeBindings();
        }
        
        public override void ViewWillLayout()
        {
#if DEBUG
            Log.V($"{GetType()} ViewWillLayout");
#endif
            base.ViewWillLayout();
            _authView.SetImageVisibility();
        }

        private void InitialeziViews()
        {
#if DEBUG
            Log.V($"{GetType()} InitialeziViews");
#endif
            _authView = new InterimAuthView(authView.Frame)
            {
                OrLabel = AppResource.Or,
                EmailButtonLabel = AppResource.SignUpWithEmail,
                EmailCommand = TypedViewModel.SignupCommand,
                RestoreCommand = TypedViewModel.RestoreSubscriptionCommand,
                RestoreHidden = true,
                WantsLayer = true,
                NavigationView =
                {
                    ShowBack = true,
                    ShowTitle = true,
                    Title = AppResource.Onboarding_SignUpWithEmail,
                    SkipCommand = TypedViewModel.SkipCommand,
                    BackCommand = TypedViewModel.BackCommand
                },
                LoginButtonItems = TypedViewModel.SignupButtonItems,
                IsChinaCulture = TypedViewModel.IsChinaCulture
            };
            authView.AddSubview(_authView);
            authView.WantsLayer = true;
           
            authView.LeftAnchor.ConstraintEqualToAnchor(_authView.LeftAnchor).Active = true;
            authView.TopAnchor.ConstraintEqualToAnchor(_authView.TopAnchor).Active = true;
            authView.RightAnchor.ConstraintEqualToAnchor(_authView.RightAnchor).Active = true;
            authView.BottomAnchor.ConstraintEqualToAnchor(_authView.BottomAnchor).Active = true;
        }
       
        private void InitializeBindings()
        {
#if DEBUG
            Log.V($"{GetType()} InitializeBindings");
#endif
            var set = this.CreateBindingSet<FlowASignUpStepView, FlowASignUpStepViewModel>();
            set.Bind(_authView).For(nameof(InterimAuthView.HeaderLabelText)).To(vm => vm.Title);
            set.Bind(_authView).For(nameof(InterimAuthView.AlreadyHaveAccountSource)).To(vm => vm.AlreadyHaveAccountSource);
            set.Bind(_authView).For(nameof(InterimAuthView.CoverImagePath)).To(vm => vm.CoverModel.LandscapeImagePath);
            set.Bind(_authView).For(nameof(InterimAuthView.IsChinaCulture)).To(vm => vm.IsChinaCulture);
            set.Bind(_authView).For(nameof(InterimAuthView.EmailCommand)).To(vm => vm.SignupCommand);
            set.Bind(_authView).For(nameof(InterimAuthView.RestoreCommand)).To(vm => vm.RestoreSubscriptionCommand);
            set.Bind(_authView).For(nameof(InterimAuthView.IsSubscriptionContainerHidden)).To(vm => vm.IsChinaCulture);
            set.Apply();
        }

        [Outlet]
        private NSView authView
        {
            get => _authViewContainer;
            set
            {
#if DEBUG
                Log.V("authView set");
#endif
                _authViewContainer = value;
            }
        }
        
        private void ReleaseDesignerOutlets()
        {
            Serilog.Log.Verbose($"{GetType()} ReleaseDesignerOutlets");
        }
    }
}
