using System;

namespace Wellevia.ClientApp.Core.Validation.Annonations
{
    /// <summary>
    /// Onboarding attributes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class OnboardingAttribute : Attribute
    { }
}
