namespace Wellevia.ClientApp.Core.Models
{
    /// <summary>
    /// Represents an ensemble item.
    /// </summary>
    public class EnsembleItem
    {
        /// <summary>
        /// Gets the ensemble id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets the ensemble name.
        /// </summary>
        public string Name { get; set; }
    }
}
