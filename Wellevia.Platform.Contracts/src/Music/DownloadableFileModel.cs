namespace Wellevia.Platform.Contracts.Music
{
    /// <summary>
    /// Tags of a downloadable file's entries.
    /// </summary>
    public class DownloadableFileModel
    {
        public const string TagFilename = "Filename";
    }
}
