using System.Collections.Generic;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.Core.Models.Settings
{
    /// <summary>
    /// Reading preferences, with defaults that apply until the user changes them.
    /// </summary>
    public class UserSettingsModel
    {
        /// <summary>
        /// A value of 1.0 leaves the scroll speed as it is.
        /// </summary>
        public double FullWidthScoreScrollSpeedMultiplier { get; set; } = 1.0D;

        /// <summary>
        /// Default is one third of the page, about 0.333.
        /// </summary>
        public double MeaninglessPageSectionRatio { get; set; } = 1.0D / 3.0D;

        /// <summary>
        /// Files of the user queued on this device, by their upload's id.
        /// </summary>
        public Dictionary<string, UploadItemDto> DownloadQueue { get; set; } = new Dictionary<string, UploadItemDto>();
    }
}
