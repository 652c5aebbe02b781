using MvvmCross.Plugin.Messenger;

namespace Wellevia.ClientApp.ScoreViewer.Messages.PresetTool
{
    /// <summary>
    /// A preset symbol list changed how its symbols look; the other lists follow.
    /// </summary>
    public class PresetSymbolsChangeVisualTypeMessage : MvxMessage
    {
        public PresetSymbolsChangeVisualTypeMessage(PresetSymbolsChangeVisualTypeEventArgs args) : base(args)
        {
            Args = args;
        }

        public PresetSymbolsChangeVisualTypeEventArgs Args { get; }
    }
}
