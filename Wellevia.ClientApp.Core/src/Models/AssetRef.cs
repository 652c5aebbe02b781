namespace Wellevia.ClientApp.Core.Models
{
    /// <summary>
    /// Represents a reference to an asset.
    /// </summary>
    public class AssetRef
    {
        /// <summary>
        /// Gets or sets the asset reference.
        /// </summary>
        public string Ref { get; set; }
    }
}
