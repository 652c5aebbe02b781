/*
 * One entry in InstrumentModel.Movements, giving its order, title and starting instrument page
 * reference.
 */
namespace Wellevia.Platform.Contracts.Music
{
    public class MovementModel
    {
        public int Order { get; set; }

        public string Title { get; set; }

        public string StartInstrumentPageRef { get; set; }
    }
}
