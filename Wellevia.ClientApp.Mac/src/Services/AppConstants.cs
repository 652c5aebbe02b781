namespace Wellevia.ClientApp.Mac.Services
{
    /// <summary>
    /// The subfolders of the file storage, one per file type; FileTypes lists every folder the
    /// storage keeps, the core's own types included.
    /// </summary>
    public static class AppConstants
    {
        public const string ImageFileType = "Images";
        public const string AudioFileType = "Audio";
        public const string VideoFileType = "Video";
        public const string ScoreFileType = "Scores";

        public static readonly string[] FileTypes =
        {
            ImageFileType, AudioFileType, VideoFileType, ScoreFileType,
            Core.Infrastructure.FileTypes.Data, Core.Infrastructure.FileTypes.Profile, Core.Infrastructure.FileTypes.Image, Core.Infrastructure.FileTypes.Uploads
        };
    }
}
