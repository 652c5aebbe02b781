using MvvmCross.Plugin.Messenger;

namespace Wellevia.ClientApp.ScoreViewer.Messages
{
    /// <summary>
    /// The preset symbols changed, so their version changed.
    /// </summary>
    public class VersionChangedMessage : MvxMessage
    {
        public VersionChangedMessage(object sender) : base(sender)
        {
        }
    }
}
