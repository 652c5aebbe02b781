/*
 * Declares a content provider with an asynchronous Initialize and synchronous getters that return
 * onboarding pages (pricing and sign-up) and predefined pricing flags, each given separately for
 * flow A and flow B.
 */
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models.Cms;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IManagedContentProviderService
    {
        Task Initialize();

        OnBoardingPage GetPricingPageFlowAContent();

        OnBoardingPage GetPricingPageFlowBContent();

        OnBoardingPage GetSignUpPageFlowAContent();

        OnBoardingPage GetSignUpPageFlowBContent();

        PricingFlags GetPredifinedPricingFlagForFlowA();

        PricingFlags GetPredifinedPricingFlagForFlowB();
    }
}
