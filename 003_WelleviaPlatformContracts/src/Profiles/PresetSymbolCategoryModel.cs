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
        public string Id { private get; set; }

        /// <summary>
        /// Sets the title
        /// </summary>
        /// <value>
        /// The title
        /// </value>
        public string Title { private get; set; }

        /// <summary>
        /// Sets the description
        /// </summary>
        /// <value>
        /// The description
        /// </value>
        public string Description { private get; set; }

        /// <summary>
        /// Sets the display order
        /// </summary>
        /// <value>
        /// The display order
        /// </value>        
        public int DisplayOrder { private get; set; }
    }
}
