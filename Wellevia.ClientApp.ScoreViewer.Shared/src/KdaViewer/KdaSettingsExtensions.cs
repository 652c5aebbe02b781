using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer
{
    public static class KdaSettingsExtensions
    {
        /// <summary>
        /// A score fully downloaded opens offline; a temporary one, such as a preview, for a
        /// limited time.
        /// </summary>
        public static ScoreConfigurationOptions ToConfigurationOptions(this KdaSettings settings)
        {
            var isDownloaded = settings.Model?.IsOfflineAvailable == true
                               && settings.Model.DownloadStatus == (int)DownloadStatus.Downloaded;
            return new ScoreConfigurationOptions
            {
                Mode = isDownloaded ? OperationMode.Offline : OperationMode.Online,
                IsLimitedDuration = settings.IsTemporary
            };
        }
    }
}
