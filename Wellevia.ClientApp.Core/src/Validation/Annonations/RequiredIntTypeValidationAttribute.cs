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

        public RequiredIntTypeValidationAttribute(int minimum, int maximum, bool isOptional = false, string messageText = DefaultMessageFormat, MessageSeverity messageSeverity = MessageSeverity.Error)
            : base(messageText, messageSeverity)
        {
            _minimum = minimum;
            _maximum = maximum;
            _isOptional = isOptional;
        }

        /// <summary>
        /// The value must be a whole number (or its text) between the bounds; an empty one passes
        /// when optional.
        /// </summary>
        public override bool IsValid(object value, object parent)
        {
            var text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            if (string.IsNullOrWhiteSpace(text))
                return _isOptional;
            return int.TryParse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var number)
                && number >= _minimum && number <= _maximum;
        }
    }
}
