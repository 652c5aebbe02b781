using MvvmCross.Commands;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Api.Request;
using Wellevia.ClientApp.Core.Models.Api.Response;
using Wellevia.ClientApp.Core.Models.Cms;
using Wellevia.ClientApp.Core.Models.Enums.Onboarding;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Analytics.Communication;
using Wellevia.ClientApp.Core.Services.Cms;
using Wellevia.ClientApp.Core.Validation;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    /// <summary>
    /// Pricing step of flow B; title and cover are bound read-only by the view.
    /// </summary>
    [Onboarding]
    public class FlowBPricingViewModel : BasePricingViewModel
    {
        /// <summary>
        /// Get-only with no initializer, so it can only be set from a constructor of this class.
        /// </summary>
        public bool CanRestore { get; }

        public string Title { get; private set; }
        public OnboardingCarouselItem CoverModel { get; private set; }
    }
}
