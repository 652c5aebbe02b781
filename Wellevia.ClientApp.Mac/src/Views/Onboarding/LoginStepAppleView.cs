using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.Services;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    [Register("LoginStepAppleView")]
    public class LoginStepAppleView : BaseOnboardingView
    {
        private InterimAuthView _authView;
        private NSView _authViewContainer;

        public LoginStepAppleView()
        {
#if DEBUG
            Log.V($"{GetType()} ctor");
#endif
        }
        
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
                EmailButtonLabel = AppResource.LoginWithEmailButton,
                EmailCommand = new MvxCommand(() => {
                }),
                RestoreHidden = true,
                NavigationView =
                {
                    ShowBack = true,
                    ShowTitle = true,
                    Title = AppResource.Onboarding_LogInToWellevia,
                    SkipCommand = null,
                    BackCommand = new MvxCommand(() => { } )
                },
                LoginButtonItems = null,
                IsChinaCulture = true,
                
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
            var set = this.CreateBindingSet<LoginStepAppleView, LoginStepAppleViewModel>();
            set.Bind(_authView).For(nameof(InterimAuthView.AlreadyHaveAccountSource)).To(vm => vm.DontHaveAnAccountSource);
            set.Bind(_authView).For(nameof(InterimAuthView.LoginButtonItems)).To(vm => vm.LoginButtonItems);
            set.Bind(_authView).For(nameof(InterimAuthView.IsChinaCulture)).To(vm => vm.IsChinaCulture);
            set.Bind(_authView).For(nameof(InterimAuthView.EmailCommand)).To(vm => vm.LoginCommand);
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
