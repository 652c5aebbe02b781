namespace Wellevia.ClientApp.Mac.Enumerations
{
    /// <summary>
    /// Tells a page how it was reached, so that transitions can differ.
    /// </summary>
    public enum NavigationType
    {
        NavigateForward,
        NavigateBackwards,
        TabChange,
        /// <summary>
        /// The main window's tabs: each makes its screen the root of the history.
        /// </summary>
        Discovery,
        You,
        Search
    }
}
