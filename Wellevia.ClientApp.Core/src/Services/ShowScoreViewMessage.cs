using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Asks for the score viewer to show a score item with the given options.
    /// </summary>
    public class ShowScoreViewMessage : MvxMessage
    {
        public ShowScoreViewMessage(object sender, KdaStoreItem item, ScoreConfigurationOptions options) : base(sender)
        {
            Item = item;
            Options = options;
        }

        public KdaStoreItem Item { get; }

        public ScoreConfigurationOptions Options { get; }
    }
}
