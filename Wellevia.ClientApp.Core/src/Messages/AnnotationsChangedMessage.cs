using MvvmCross.Plugin.Messenger;

namespace Wellevia.ClientApp.Core.Messages
{
    /// <summary>
    /// Sent through the messenger when a stored annotation or its layers change.
    /// </summary>
    public class AnnotationsChangedMessage : MvxMessage
    {
        public AnnotationsChangedMessage(object sender) : base(sender)
        {
        }
    }
}
