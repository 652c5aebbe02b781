using MvvmCross.Plugin.Messenger;

namespace Wellevia.ClientApp.ScoreViewer.KdaViewer.MessageTypes
{
    /// <summary>
    /// Asks the score view to show the tool tip of the chosen tool.
    /// </summary>
    public class ShowToolTipMessage : MvxMessage
    {
        public ShowToolTipMessage(object sender) : base(sender)
        {
        }
    }
}
