using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;

namespace Wellevia.ClientApp.ScoreViewer.Messages
{
    /// <summary>
    /// A setting of the preset symbols (the given kind of change) changed.
    /// </summary>
    public class PresetSymbolChangedMessage : MvxMessage
    {
        public PresetSymbolChangedMessage(object sender, PresetSymbolChangeType changeType) : base(sender)
        {
            ChangeType = changeType;
        }

        public PresetSymbolChangeType ChangeType { get; }
    }
}
