namespace Wellevia.ClientApp.Mac.Constants
{
    /// <summary>
    /// Names of the bundled images, as passed to NSImage.ImageNamed.
    /// </summary>
    public static class ImagesConstants
    {
        /// <summary>
        /// The images of the main window's tab buttons.
        /// </summary>
        public static class MenuTabsImages
        {
            public const string DiscoverSelected = "tab_discover_selected.png";
            public const string YouSelected = "tab_you_selected.png";
            public const string Unselected = "tab_unselected.png";
        }
    }
}
