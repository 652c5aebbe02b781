namespace Wellevia.ClientApp.ScoreViewer.Localization
{
    /// <summary>
    /// Titles of the preset symbol tabs and of the uploaded symbol actions.
    /// </summary>
    public static class ResourceProvider
    {
        public const string AllTabTitle = "All";
        public const string CommonTabTitle = "Common";
        public const string FavoritesTabTitle = "Favorites";
        public const string UploadsTabTitle = "Uploads";
        public const string DeleteSymbolsUploadTabTitle = "Delete";
        public const string UpdateSymbolsUploadTabTitle = "Update";
    }
}
