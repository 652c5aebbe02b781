using System;
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.Validation.Annonations
{
    /// <summary>
    /// Retrieves the Greater than value or minimal number
    /// Default minimal number for validation is '0' and 
    /// it's used only in validation with int data type.
    /// </summary>

    public partial class GreaterThanValidationAttribute : ValidationAttribute
    {
        /// <summary>
        /// This is a resource key, not display text. ResourceType says where the key is looked up.
        /// </summary>
        private const string DefaultMessageFormat = "ValueShouldBeGreaterThan";

        public Type ResourceType { get; set; }

        /// <summary>
        /// Defaults to 0, and the private setter means only the attribute itself can change it.
        /// </summary>
        public int Minimum { get; private set; } = 0;

        public GreaterThanValidationAttribute(int minimum, string messageText = DefaultMessageFormat, MessageSeverity messageSeverity = MessageSeverity.Error)
            : base(messageText, messageSeverity)
        {
            Minimum = minimum;
        }

        public override bool IsValid(object value, object parent)
        {
            return value != null && Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture) > Minimum;
        }
    }
}
