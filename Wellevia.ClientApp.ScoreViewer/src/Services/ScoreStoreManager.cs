using MvvmCross;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// The scores stored on this device.
    /// </summary>
    public class ScoreStoreManager
    {
        public static ScoreStoreManager Current { get; } = new ScoreStoreManager();

        /// <summary>
        /// Whether the score of the instrument is kept for offline use.
        /// </summary>
        public bool ScoreWithInstrumentIdIsStored(string instrumentId)
        {
            if (string.IsNullOrEmpty(instrumentId) || !Mvx.IoCProvider.TryResolve(out IDataStore<KdaStoreItem> store))
                return false;
            var item = store.GetItemAsync(instrumentId).GetAwaiter().GetResult();
            return item?.IsOfflineAvailable ?? false;
        }
    }
}
