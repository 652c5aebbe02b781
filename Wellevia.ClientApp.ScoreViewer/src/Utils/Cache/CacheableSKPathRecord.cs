/*
 * Cache record wrapping an SKPath; MemoryCache maps SKPath values to this type and sums ByteCount
 * to size the cache.
 */
using System.Runtime.CompilerServices;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Utils.Cache
{
    public sealed class CacheableSKPathRecord : IMemoryRecord<SKPath>
    {
        private SKPath _content;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CacheableSKPathRecord(SKPath content)
        {
        }

        public SKPath Content
        {
            get => _content;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => _content = value;
        }

        /// <summary>
        /// Get-only auto-property: it can be assigned only in the constructor.
        /// </summary>
        public long ByteCount { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }
    }
}
