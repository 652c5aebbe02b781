using MvvmCross.Plugin.Messenger;

namespace Wellevia.ClientApp.ScoreViewer.Messages.PresetTool
{
    /// <summary>
    /// A preset symbol list was filled again; views showing it bring their look in line.
    /// </summary>
    public class PresetSymbolsSynchronizeVisualTypeMessage : MvxMessage
    {
        public PresetSymbolsSynchronizeVisualTypeMessage(PresetSymbolsChangeVisualTypeEventArgs args) : base(args)
        {
            Args = args;
        }

        public PresetSymbolsChangeVisualTypeEventArgs Args { get; }
    }
}
