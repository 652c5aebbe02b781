/*
 * Builds the flow A sign-up step on top of BaseSignUpStepViewModel, which supplies the sign-up
 * behaviour. The constructor reads the flow A sign-up page from the managed content service once.
 * It takes the page's first screen item as the cover and derives the title and subtitle from it.
 * Skip is the only behaviour overridden here: it opens MainViewModel with the base class's
 * post-auth link and then closes this step.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Cms;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.Services.Cms;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    [Onboarding]
    public class FlowASignUpStepViewModel : BaseSignUpStepViewModel
    {
        private IReceiptManager _receiptManager;
        private IMvxLog _log;

        public string Title { get; private set; }
        public string Subtitle { get; private set; }
        public OnboardingCarouselItem CoverModel { get; private set; }

        /// <summary>
        /// Reports flow A to the base class.
        /// </summary>
        protected override FlowType FlowType => FlowType.FlowA;

        public FlowASignUpStepViewModel(IMvxNavigationService mvxNavigationService,
                                        IDialogService dialogService,
                                        IUserService userService,
                                        IManagedContentProviderService managedContentProviderService,
                                        ISignInManager signInManager,
                                        ILoginButtonItemProvider loginButtonItemProvider,
                                        IReceiptManager receiptManager,
                                        IMvxLogProvider mvxLogProvider)
            : base(mvxNavigationService, dialogService, userService, managedContentProviderService, signInManager, loginButtonItemProvider)
        {
            _receiptManager = receiptManager;
            // The logger is scoped to this type through GetLogFor.
            _log = mvxLogProvider.GetLogFor<FlowASignUpStepViewModel>();

            // The page can be null, and every read below is null-conditional. Missing content
            // leaves CoverModel, Title and Subtitle null instead of throwing.
            var page = _managedContentProviderService.GetSignUpPageFlowAContent();
            // Only the first screen item is used, so an empty Screen list also gives a null cover.
            CoverModel = page?.Screen?.FirstOrDefault();
            Title = CoverModel?.Title;
            // The subtitle prefers the cover's description. For a cover with a null Description
            // and a page caption "Welcome", Subtitle becomes "Welcome". Title has no such
            // fallback.
            Subtitle = CoverModel?.Description ?? page?.Caption;
        }

        /// <summary>
        /// Skipping the sign-up opens the discover screen and leaves this step.
        /// </summary>
        protected override async Task Skip()
        {
            // The main screen is opened before this step is closed, and _postAuthNavLink from the
            // base class goes along as its parameter.
            await _mvxNavigationService.Navigate<MainViewModel, NavLink>(_postAuthNavLink);
            await _mvxNavigationService.Close(this);
        }
    }
}
