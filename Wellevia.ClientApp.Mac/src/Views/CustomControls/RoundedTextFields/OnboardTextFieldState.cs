/*
 * States of an onboarding text field: released, focused, or showing a validation error.
 */
namespace Wellevia.ClientApp.Mac.Views.CustomControls.RoundedTextFields
{
    public enum OnboardTextFieldState
    {
        Released,
        Focused,
        ValidationError
    }
}
