namespace Wellevia.ClientApp.Mac.Helpers
{
    /// <summary>
    /// Texts of the Mac screens.
    /// </summary>
    public static class LocalStrings
    {
        public const string HideMovements = "Hide movements";

        public const string ShowMovements = "Show movements";
    }
}
