/*
 * Wraps a page-annotations model as a memory-cache record that owns nothing: ByteCount is never
 * assigned, so it reads 0, and disposal leaves the model untouched.
 */
using Wellevia.ClientApp.ScoreViewer.Models;

namespace Wellevia.ClientApp.ScoreViewer.Utils.Cache
{
    public sealed class CacheablePageAnnotationsRecord : IMemoryRecord<PageAnnotationsModel>
    {
        private readonly PageAnnotationsModel _content;

        public CacheablePageAnnotationsRecord(PageAnnotationsModel content)
        {
            _content = content;
        }

        public PageAnnotationsModel Content => _content;

        public long ByteCount { get; }

        public void Dispose()
        {
            // no-op
        }
    }
}
