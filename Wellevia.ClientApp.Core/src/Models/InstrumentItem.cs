namespace Wellevia.ClientApp.Core.Models
{
    /// <summary>
    /// Represents instrument item.
    /// </summary>
    public class InstrumentItem
    {
        /// <summary>
        /// Instrument ID.
        /// </summary>
        public int Uic { get; set; }

        /// <summary>
        /// Name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Count to discriminate identical instruments in this package.
        /// </summary>
        public int Count { get; set; }
    }
}
