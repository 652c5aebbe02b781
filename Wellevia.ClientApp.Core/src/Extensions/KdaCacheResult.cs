using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.Core.Extensions
{
    /// <summary>
    /// A cached score item, which may be null, and whether one was cached at all.
    /// </summary>
    public class KdaCacheResult
    {
        public KdaCacheResult(bool hasCache, KdaStoreItem model)
        {
            HasCache = hasCache;
            Model = model;
        }

        public bool HasCache { get; }

        public KdaStoreItem Model { get; }
    }
}
