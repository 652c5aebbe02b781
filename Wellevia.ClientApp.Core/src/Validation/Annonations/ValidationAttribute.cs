using System;
using Wellevia.ClientApp.Core.Validation.Messages;
using Wellevia.ClientApp.Core.Resources;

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
            MessageText = Localize(messageText);
            MessageSeverity = messageSeverity;
        }

        /// <summary>
        /// Fills the message with the field's name where it has a placeholder for it.
        /// </summary>
        public string FormatMessage(string name)
        {
            return string.Format(MessageText ?? string.Empty, name);
        }

        /// <summary>
        /// A message given as a resource name is replaced by that resource's text.
        /// </summary>
        protected static string Localize(string messageText)
        {
            return messageText == null ? null : AppResource.ResourceManager.GetString(messageText) ?? messageText;
        }
    }
}
