namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Table cell view-model interface.
    /// </summary>
    public interface IListEntry
    {
        /// <summary>
        /// Gets or sets the value that determines whether this item is the first item in the current context.
        /// </summary>
        bool IsFirst { get; set; }

        /// <summary>
        /// Gets or sets the value that determines whether this item is the last item in the current context.
        /// </summary>
        bool IsLastRow { get; set; }
    }
}
