using MvvmCross.Plugin.Messenger;

namespace Wellevia.ClientApp.Core.Messages
{
    /// <summary>
    /// Sent when the app becomes idle (no user interaction, in the background) or active again.
    /// </summary>
    public class AppIdleChangedMessage : MvxMessage
    {
        public AppIdleChangedMessage(object sender, bool isAppIdle) : base(sender)
        {
            IsAppIdle = isAppIdle;
        }

        public bool IsAppIdle { get; private set; }
    }
}
