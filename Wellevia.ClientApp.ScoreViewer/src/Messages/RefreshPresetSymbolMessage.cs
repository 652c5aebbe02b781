using MvvmCross.Plugin.Messenger;

namespace Wellevia.ClientApp.ScoreViewer.Messages
{
    /// <summary>
    /// A preset symbol changed elsewhere; the lists holding it reload.
    /// </summary>
    public class RefreshPresetSymbolMessage : MvxMessage
    {
        public RefreshPresetSymbolMessage(object sender, string presetSymbolId) : base(sender)
        {
            PresetSymbolId = presetSymbolId;
        }

        public string PresetSymbolId { get; }
    }
}
