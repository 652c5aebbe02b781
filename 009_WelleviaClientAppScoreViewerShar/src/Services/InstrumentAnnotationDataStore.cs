using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Services
{
    /// <summary>
    /// Stores instrument annotations using only the generic SQLite behaviour.
    /// </summary>
    public class InstrumentAnnotationDataStore :
        SqliteDataStore<InstrumentAnnotationDto>,
        IInstrumentAnnotationDataStore
    {
        public InstrumentAnnotationDataStore()
        {
        }
    }
}
