namespace Wellevia.Platform.Contracts.Profiles
{
    /// <summary>
    /// Preset symbol model as used in REST the APIs
    /// </summary>
    public class PresetSymbolModel : EntityModel
    {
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
        /// Sets the is featured
        /// </summary>
        /// <value>
        /// The is featured
        /// </value>
        public bool IsFeatured { get; set; }

        /// <summary>
        /// Sets the SVG path
        /// </summary>
        /// <value>
        /// The SVG path
        /// </value>
        public string SvgPath { get; set; }

        /// <summary>
        /// Sets the preset symbol category reference
        /// </summary>
        /// <value>
        /// The preset symbol category reference
        /// </value>
        public string PresetSymbolCategoryRef { get; set; }

        /// <summary>
        /// Sets the featured display order
        /// </summary>
        /// <value>
        /// The featured display order
        /// </value>
        public int? FeaturedDisplayOrder { get; set; }

        /// <summary>
        /// Sets the category display order
        /// </summary>
        /// <value>
        /// The category display order
        /// </value>
        public int? CategoryDisplayOrder { get; set; }
    }
}
