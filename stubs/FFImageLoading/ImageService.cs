// Stand-in for FFImageLoading (not served): the image service's memory cache. The stand-in decodes no images of its
// own (the project's MvxCachedImageView loads them), so its memory cache holds nothing to drop.
namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        public void InvalidateMemoryCache()
        {
        }
    }
}
