/*
 * Wraps a bitmap as a memory-cache record that owns it: the size comes from the bitmap, and
 * disposing the record disposes the bitmap.
 */
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Utils.Cache
{
    public sealed class CacheableSKBitmapRecord : IMemoryRecord<SKBitmap>
    {
        private readonly SKBitmap _content;

        public CacheableSKBitmapRecord(SKBitmap content)
        {
            _content = content;
        }

        public SKBitmap Content => _content;

        public long ByteCount => _content.ByteCount;
        public void Dispose()
        {
            _content.Dispose();
        }
    }
}
