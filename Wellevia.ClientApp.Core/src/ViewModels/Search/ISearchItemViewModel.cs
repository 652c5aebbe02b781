namespace Wellevia.ClientApp.Core.ViewModels.Search
{
    /// <summary>
    /// Describes all cell view models to be able to provide a common type of data
    /// </summary>
    public interface ISearchItemViewModel
    {
        /// <summary>
        /// Lets a list pick the cell layout for each item.
        /// </summary>
        SearchItemType ItemType { get; }
    }
}
