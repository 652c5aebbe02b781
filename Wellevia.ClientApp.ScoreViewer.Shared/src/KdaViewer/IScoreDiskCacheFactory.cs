/*
 * Declares where callers get disk caches keyed by instrument version. Get returns a cache at once,
 * while Delete and Reset run asynchronously and must be awaited.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer
{
    /// <summary>
    /// Manages creation/acquisition & deletion/disposal of <see cref="IScoreDiskCache" /> instances.
    /// </summary>
    public interface IScoreDiskCacheFactory
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> Delete(string instrumentVersion);

        [MethodImpl(MethodImplOptions.NoInlining)]
        IScoreDiskCache Get(string instrumentVersion);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task Reset();
    }
}
