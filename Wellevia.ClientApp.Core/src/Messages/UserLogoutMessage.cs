using MvvmCross.Plugin.Messenger;

namespace Wellevia.ClientApp.Core.Messages
{
    /// <summary>
    /// Sent through the messenger when the user is logged out, before the tokens and settings are
    /// cleared.
    /// </summary>
    public class UserLogoutMessage : MvxMessage
    {
        public UserLogoutMessage(object sender, bool initedByUser) : base(sender)
        {
            InitedByUser = initedByUser;
        }

        /// <summary>
        /// False for a forced logout, such as after an invalid grant.
        /// </summary>
        public bool InitedByUser { get; private set; }
    }
}
