using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Services {
    /// <summary>
    /// Stores downloaded items using only the generic SQLite behaviour.
    /// </summary>
    public class KdaItemDataStore :
        SqliteDataStore<KdaStoreItem>, IKdaItemDataStore {
        public KdaItemDataStore()
                :base()
        {
        }
    }
}
