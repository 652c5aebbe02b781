/*
 * Email sign-up steps in order, starting from Name at 0; Stop is -1, outside that sequence.
 */
namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    public enum EmailSignUpStep
    {
        Stop = -1,
        Name = 0,
        Email,
        Password,
        Terms,
        Credentials,
        UserDetails,
    }
}
