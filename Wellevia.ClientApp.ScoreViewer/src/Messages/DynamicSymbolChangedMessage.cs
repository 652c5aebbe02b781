using MvvmCross.Plugin.Messenger;

namespace Wellevia.ClientApp.ScoreViewer.Messages
{
    /// <summary>
    /// The chosen dynamic symbol or its settings changed.
    /// </summary>
    public class DynamicSymbolChangedMessage : MvxMessage
    {
        public DynamicSymbolChangedMessage(object sender) : base(sender)
        {
        }
    }
}
