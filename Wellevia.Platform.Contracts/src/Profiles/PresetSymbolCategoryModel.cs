namespace Wellevia.Platform.Contracts.Profiles
{
    /// <summary>
    /// Preset symbol category model as used in REST the APIs
    /// </summary>
    public class PresetSymbolCategoryModel
    {
        /// <summary>
        /// Sets the identifier
        /// </summary>
        /// <value>
        /// The identifier
        /// </value>
        public string Id { get; set; }

        /// <summary>
        /// Sets the title
        /// </summary>
        /// <value>
        /// The title
        /// </value>
        public string Title { get; set; }

        /// <summary>
        /// Sets the description
        /// </summary>
        /// <value>
        /// The description
        /// </value>
        public string Description { get; set; }

        /// <summary>
        /// Sets the display order
        /// </summary>
        /// <value>
        /// The display order
        /// </value>        
        public int DisplayOrder { get; set; }
    }
}
