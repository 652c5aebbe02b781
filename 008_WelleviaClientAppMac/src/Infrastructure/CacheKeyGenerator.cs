using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// macOS implementation of ICacheKeyGenerator; it declares no members here.
    /// </summary>
    public class CacheKeyGenerator : ICacheKeyGenerator
    {
    }
}
