namespace Wellevia.ClientApp.Core.Resources
{
    /// <summary>
    /// Names of the images the app shows.
    /// </summary>
    public static class Images
    {
        public static class Icons
        {
            public const string TrashIcon = "Trash";
        }
    }
}
