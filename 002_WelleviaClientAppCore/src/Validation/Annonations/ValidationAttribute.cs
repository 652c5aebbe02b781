using System;
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.Validation.Annonations
{
    /// <summary>
    /// AllowMultiple permits several rules on one member, and they run by Order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public abstract class ValidationAttribute : Attribute, IValidationRuleAttribute
    {
        /// <summary>
        /// Defaults to 0, so ties keep the order in which reflection returns the attributes.
        /// </summary>
        public int Order { get; set; }

        public string MessageText { get; protected set; }

        public MessageSeverity MessageSeverity { get; }

        /// <summary>
        /// Receives the owning model as parent, so a rule can compare against other properties.
        /// </summary>
        public abstract bool IsValid(object value, object parent);

        protected ValidationAttribute(string messageText, MessageSeverity messageSeverity)
        {
            MessageText = messageText;
            MessageSeverity = messageSeverity;
        }
    }
}
