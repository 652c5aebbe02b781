/*
 * Downloads an image as bytes over HTTP, sending a bearer token, and returns null on any failure.
 * Each call creates its own HttpClient that follows redirects and disposes it, with the response,
 * when done. A non-success status gives null without a log entry. Exceptions, cancellation among
 * them, are logged and also give null.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using MvvmCross.Logging;
using System.Threading;

namespace Wellevia.ClientApp.Core.Services
{
    public class ImageDownloader : IImageDownloader
    {
        readonly IMvxLog _log;

        public ImageDownloader(IMvxLog log)
        {
            _log = log;
        }


        public async Task<byte[]> DownloadImageAsync(string url, string authorizationToken, CancellationToken cancellationToken)
        {
            byte[] imageData = null;

            HttpClient httpClient = new HttpClient(new HttpClientHandler(){AllowAutoRedirect = true});
            // The header is set on this call's own client, so tokens never leak between downloads;
            // a null token sends the scheme alone.
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", authorizationToken);
            HttpResponseMessage httpResponse = null;

            try
            {
                httpResponse = await httpClient.GetAsync(url, cancellationToken);
                // A non-success status leaves imageData null and writes no log entry.
                if (httpResponse.IsSuccessStatusCode)
                {
                    using (var stream = await httpResponse.Content.ReadAsStreamAsync())
                    {
                        var memoryStream = new MemoryStream();
                        await stream.CopyToAsync(memoryStream, cancellationToken);
                        // The whole body is buffered in memory before the bytes are returned.
                        imageData = memoryStream.ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                // Cancellation also ends here, so the caller gets null rather than an
                // OperationCanceledException.
                _log.ErrorException(ex.Message, ex);                
            }
            finally
            {
                httpResponse?.Dispose();
                httpClient.Dispose();
            }

            return imageData;
        }

        /// <summary>
        /// Downloads without a token, for images that need no sign-in.
        /// </summary>
        public Task<byte[]> TryDownloadImageAsync(string url, CancellationToken cancellationToken)
        {
            return DownloadImageAsync(url, null, cancellationToken);
        }

        


    }
}
