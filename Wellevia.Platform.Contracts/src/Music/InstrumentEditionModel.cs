namespace Wellevia.Platform.Contracts.Music
{
    /// <summary>
    /// Pairs an edition with one of its instruments so both travel in a single payload.
    /// </summary>
    public class InstrumentEditionModel
    {
        public EditionModel Edition { get; set; }

        public InstrumentModel Instrument { get; set; }

        /// <summary>
        /// Null when the edition does not expire.
        /// </summary>
        public System.DateTime? ValidTo { get; set; }

        public System.Collections.Generic.IList<GraphicModel> Graphics { get; set; }
    }
}
