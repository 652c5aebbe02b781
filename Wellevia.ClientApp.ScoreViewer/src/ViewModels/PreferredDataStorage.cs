using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels
{
    /// <summary>
    /// The scores kept on this device for offline use.
    /// </summary>
    public class PreferredDataStorage
    {
        /// <summary>
        /// The score of the instrument (of the movement) is no longer kept offline.
        /// </summary>
        public Task<bool> DeleteScoreInstrument(string instrumentId, int movementNumber)
        {
            return Mvx.IoCProvider.Resolve<IKdaItemDeleteService>().DeleteInstrumentDatabase(instrumentId);
        }
    }
}
