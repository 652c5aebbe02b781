namespace Wellevia.ClientApp.ScoreViewer.Utils.Cache
{
    /// <summary>
    /// Any object kept in the cache; it is released by age, as its size is not known.
    /// </summary>
    public sealed class CacheableObjectRecord : IMemoryRecord<object>
    {
        private readonly object _content;

        public CacheableObjectRecord(object content)
        {
            _content = content;
        }

        public object Content => _content;

        public long ByteCount => 0;

        public void Dispose()
        {
        }
    }
}
