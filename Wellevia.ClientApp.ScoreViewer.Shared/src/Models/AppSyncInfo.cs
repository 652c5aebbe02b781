/*
 * Subclass of SyncInfo that adds no members or state.
 */
using Newtonsoft.Json;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    public class AppSyncInfo : SyncInfo {
        public AppSyncInfo()
        {
        }
    }
}
