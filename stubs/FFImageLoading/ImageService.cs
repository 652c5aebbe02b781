// Stand-in for FFImageLoading (not served): the image service's memory cache. The stand-in decodes no images of its
// own (the project's MvxCachedImageView loads them), so its memory cache holds nothing to drop.
namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, object> _memoryCache = new System.Collections.Concurrent.ConcurrentDictionary<string, object>();

        public void InvalidateMemoryCache()
        {
            _memoryCache.Clear();
        }
    }
}
