/*
 * Declares async image cropping to an aspect ratio and per-path memory-cache invalidation.
 */
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IImageService
    {
        Task<byte[]> Crop(byte[] inputImage, double aspectRatio);
        Task InvalidateMemoryCache(string path);
    }
}
