namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    /// <summary>
    /// Names of the viewer's image files.
    /// </summary>
    public static class FileNameConstants
    {
        public const string PresetIconPath = "preset_symbol_icon.png";
    }
}
