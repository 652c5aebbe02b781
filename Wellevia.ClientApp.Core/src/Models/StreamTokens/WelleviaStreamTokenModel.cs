namespace Wellevia.ClientApp.Core.Models.StreamTokens
{
    /// <summary>
    /// A token the server makes for one score the user opens: the score it was made for (an
    /// instrument, or an instrument version), its title and artist, and whether the user may
    /// open the score itself rather than a preview of it.
    /// </summary>
    public class WelleviaStreamTokenModel
    {
        public string StreamToken { get; set; }

        public string InstrumentRef { get; set; }

        public bool IsInstrumentVersion { get; set; }

        public string Title { get; set; }

        public string ArtistName { get; set; }

        public bool IsUnavailable { get; set; }
    }
}
