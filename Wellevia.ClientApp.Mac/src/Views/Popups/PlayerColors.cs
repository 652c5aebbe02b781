namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// The player's colours, as hex strings.
    /// </summary>
    public static class PlayerColors
    {
        public const string NkTxtFldFocusedColor = "#0077FF";

        public const string WhiteColor = "#FFFFFF";

        public const string BlackColor = "#000000";
    }
}
