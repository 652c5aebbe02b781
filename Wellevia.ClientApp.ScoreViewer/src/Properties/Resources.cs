namespace Wellevia.ClientApp.ScoreViewer.Properties
{
    /// <summary>
    /// Texts of the score viewer's messages.
    /// </summary>
    public static class Resources
    {
        public const string MessageInformation = "Information";
        public const string InstrumentSelectionNotAvailable = "Printing is not available for this score.";
    }
}
