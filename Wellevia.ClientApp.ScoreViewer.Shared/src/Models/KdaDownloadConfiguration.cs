using System.Collections.Generic;
using System.Linq;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    /// <summary>
    /// The score items to download and who asked for them.
    /// </summary>
    public class KdaDownloadConfiguration
    {
        public KdaDownloadConfiguration(IEnumerable<KdaStoreItem> items, DownloadPriority priority)
        {
            Items = items?.ToList() ?? new List<KdaStoreItem>();
            Priority = priority;
        }

        public IList<KdaStoreItem> Items { get; }

        public DownloadPriority Priority { get; }
    }
}
