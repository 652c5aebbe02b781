namespace Wellevia.Platform.Contracts.Music
{
    /// <summary>
    /// Pairs an edition with one of its instruments so both travel in a single payload.
    /// </summary>
    public class InstrumentEditionModel
    {
        public EditionModel Edition { get; set; }

        public InstrumentModel Instrument { get; set; }
    }
}
