using System;

namespace Wellevia.ClientApp.Core.Validation.Messages
{
    /// <summary>
    /// <see cref="Message"/> object.
    /// </summary>
    public class Message
    {
        /// <summary>
        /// Identifier of <see cref="Message"/>.
        /// </summary>
        public Uri Identifier { get; private set; }

        /// <summary>
        /// Text of <see cref="Message"/>.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// Severity of <see cref="Message"/>.
        /// </summary>
        public MessageSeverity Severity { get; private set; }

        /// <summary>
        /// Constructor of <see cref="Message" />
        /// </summary>
        public Message(Uri identifier, MessageSeverity severity, string text = null)
        {
            // Identifier is only set by this constructor. The other one leaves it null.
            Identifier = identifier;
            Text = text;
            Severity = severity;
        }

        /// <summary>
        /// Constructor of <see cref="Message" />
        /// </summary>
        public Message(MessageSeverity severity, string text = null)
        {
            Text = text;
            Severity = severity;
        }
    }
}
