using System;
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.Validation.Annonations
{
    /// <summary>
    /// This attribute must be used only with int properties.
    /// It validates whether th value of property is under 0
    /// or it's not defined. It's more restricting that <see cref="GreaterThanValidationAttribute"/>.
    /// </summary>
    public partial class RequiredIntTypeValidationAttribute : ValidationAttribute
    {
        /// <summary>
        /// Resource key looked up through ResourceType, not shown text.
        /// </summary>
        private const string DefaultMessageFormat = "ThisShouldBeInt";

        /// <summary>
        /// Bounds and the optional flag are fixed when the attribute is constructed.
        /// </summary>
        private readonly int _minimum;
        private readonly int _maximum;
        private readonly bool _isOptional;

        public Type ResourceType { get; set; }
    }
}
