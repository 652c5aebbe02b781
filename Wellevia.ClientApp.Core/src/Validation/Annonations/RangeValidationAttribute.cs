/*
 * A validation rule that passes when a numeric value lies between Minimum and Maximum, both
 * included. Example: with bounds 1 and 10, 10 passes and 10.5 fails.
 */
using System;
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.Validation.Annonations
{
    public partial class RangeValidationAttribute : ValidationAttribute
    {
        public int Minimum { get; private set; } = 0;
        public int Maximum { get; private set; }

        public RangeValidationAttribute(int minimum, int maximum, string messageText, MessageSeverity messageSeverity = MessageSeverity.Error)
            : base(messageText, messageSeverity)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        /// <summary>
        /// An absent value is left to the required rule; a number must lie within the bounds.
        /// </summary>
        public override bool IsValid(object value, object parent)
        {
            if (value == null)
                return true;
            var number = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
            return number >= Minimum && number <= Maximum;
        }
    }
}
