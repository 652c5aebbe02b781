/*
 * Sign-up step for the simple flow, built on BaseSignUpStepViewModel, which receives all the
 * injected services. It supplies fixed title and subtitle text, reports FlowType.SimpleSignUp to
 * the base class and never offers restore. On skip it opens the main view model with the base
 * class's post-authentication link and then closes itself.
 */
using System.Threading.Tasks;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services.Cms;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Billing;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    public class SimpleSignUpStepViewModel : BaseSignUpStepViewModel
    {
        /// <summary>
        /// Readonly with only this initializer, so CanRestore is always false.
        /// </summary>
        private readonly bool _canRestore = false;

        private string _title;
        private string _subtitle;
        private OnboardingCarouselItem _coverModel;

        public SimpleSignUpStepViewModel(IMvxNavigationService mvxNavigationService,
                                         IDialogService dialogService,
                                         IUserService userService,
                                         IManagedContentProviderService managedContentProviderService,
                                         ISignInManager signInManager,
                                         ILoginButtonItemProvider loginButtonItemProvider)
            : base(mvxNavigationService, dialogService, userService, managedContentProviderService, signInManager, loginButtonItemProvider)
        {
        }

        /// <summary>
        /// Skipping the sign-up opens the discover screen and leaves this step.
        /// </summary>
        protected override async Task Skip()
        {
            // The main screen is opened before this step closes, so there is always a screen to
            // land on.
            await _mvxNavigationService.Navigate<MainViewModel, NavLink>(_postAuthNavLink);
            await _mvxNavigationService.Close(this);
        }

        public bool CanRestore
        {
            get { return _canRestore; }
        }

        /// <summary>
        /// The private setter discards its value; the getter always returns the same fixed text.
        /// </summary>
        public string Title
        {
            get
            {

                return "Create an account";
            }
            private set { }
        }

        public string Subtitle
        {
            get
            {

                return "Sign up to start using Wellevia";
            }
            private set { }
        }
        /// <summary>
        /// The setter discards its value, so only code that writes _coverModel directly changes
        /// what this returns.
        /// </summary>
        public OnboardingCarouselItem CoverModel
        {
            get { return _coverModel; }
            private set { }
        }

        /// <summary>
        /// Tells the base sign-up step which flow it is running.
        /// </summary>
        protected override FlowType FlowType
        {
            get { return FlowType.SimpleSignUp; }
        }
    }
}
