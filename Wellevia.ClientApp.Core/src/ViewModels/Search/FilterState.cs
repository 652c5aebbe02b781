namespace Wellevia.ClientApp.Core.ViewModels.Search
{
    /// <summary>
    /// Filter state container
    /// </summary>
    public enum FilterState
    {
        /// <summary>
        /// Which filter panel is currently shown.
        /// </summary>
        Selector,
        Ensemble,
        Instrument,
        Save,
        Update
    }
}
