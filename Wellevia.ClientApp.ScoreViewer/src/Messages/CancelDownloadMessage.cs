using MvvmCross.Plugin.Messenger;

namespace Wellevia.ClientApp.ScoreViewer.Messages
{
    /// <summary>
    /// The background download with the given index was cancelled.
    /// </summary>
    public class CancelDownloadMessage : MvxMessage
    {
        public CancelDownloadMessage(object sender, int downloadIndex) : base(sender)
        {
            DownloadIndex = downloadIndex;
        }

        public int DownloadIndex { get; }
    }
}
