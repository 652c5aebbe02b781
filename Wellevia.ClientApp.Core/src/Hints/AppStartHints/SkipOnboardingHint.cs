/*
 * Empty class in the app-start hints that holds no data.
 */
namespace Wellevia.ClientApp.Core.Hints.AppStartHints
{
    public class SkipOnboardingHint
    {

    }
}
