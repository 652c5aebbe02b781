/*
 * Downloads an image from a URL as a byte array, cancellable through the token.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IImageDownloader
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<byte[]> TryDownloadImageAsync(string url, CancellationToken cancellationToken);
    }
}
