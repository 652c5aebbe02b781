namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// Where the navigation page goes: the instrument, its page, and the transition to it.
    /// </summary>
    public class NavigationPageParameter
    {
        public string InstrumentId { get; set; }

        public int DestinationPage { get; set; }

        public string DestinationPageHasPage { get; set; }

        public string DestinationAnimationType { get; set; }
    }
}
