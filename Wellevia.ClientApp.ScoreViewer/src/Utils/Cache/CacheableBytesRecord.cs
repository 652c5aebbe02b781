namespace Wellevia.ClientApp.ScoreViewer.Utils.Cache
{
    /// <summary>
    /// Record held by the memory cache, wrapping encoded image bytes; its size is their length.
    /// </summary>
    public sealed class CacheableBytesRecord : IMemoryRecord<byte[]>
    {
        private readonly byte[] _content;

        public CacheableBytesRecord(byte[] content)
        {
            _content = content;
        }

        public byte[] Content => _content;

        public long ByteCount => _content.Length;

        /// <summary>
        /// Bytes hold nothing to free; the cache only lets go of them.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
