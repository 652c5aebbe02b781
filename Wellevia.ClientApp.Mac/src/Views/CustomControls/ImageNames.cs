namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    /// <summary>
    /// The names of the images of the app's controls.
    /// </summary>
    public static class ImageNames
    {
        public const string PenIcon = "PenIcon";
        public const string TickIcon = "TickIcon";
    }
}
