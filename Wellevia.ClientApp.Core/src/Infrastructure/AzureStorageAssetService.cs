/*
 * Downloads an asset from Azure blob storage by its URL and writes it into a stream the caller
 * supplies. Both Download overloads pass a default AssetType and no progress handler to
 * DownloadAsset. DownloadAsset uses neither argument. Storage failures come back as AssetException
 * with the URL in the message. GetAssetSize never queries storage.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using MvvmCross.Base;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Infrastructure {
    public class AzureStorageAssetService : IAssetService {

        /// <summary>
        /// A call with only a link and a stream binds here rather than to the overload with an
        /// optional token, because C# prefers the candidate that needs no default values.
        /// </summary>
        public Task Download(AssetLink assetLink, Stream targetStream)
            => Download(assetLink, targetStream, CancellationToken.None);

        public Task Download(AssetLink assetLink, Stream targetStream, CancellationToken cancellationToken = default)
            => DownloadAsset(default(AssetType), assetLink, targetStream, null, cancellationToken);

        public Task<int?> GetAssetSize(
            AssetType assetType,
            AssetLink assetLink,
            IMvxAsyncCommand progressHandler = null,
            CancellationToken cancellationToken = default
        ) {
            // Always completes with null, so callers must treat the size as unknown.
            return Task.FromResult<int?>(null);
        }

        public async Task DownloadAsset(
            AssetType assetType,
            AssetLink assetLink,
            Stream targetStream,
            IMvxAsyncCommand progressHandler = null,
            CancellationToken cancellationToken = default
        ) {
            // Rejects a null link and a link whose Url is null. The parameter name is passed as
            // the exception message.
            if (assetLink?.Url == null)
                throw new ArgumentException(nameof(assetLink));

            // The blob reference is built from the URL alone, with no separate credentials, so
            // access depends on what the URL itself permits.
            var blob = new CloudBlockBlob(new Uri(assetLink.Url));

            var accessCondition = AccessCondition.GenerateEmptyCondition();
            // MaximumExecutionTime caps the whole operation at 30 minutes, including any retries.
            var options = new BlobRequestOptions() {
                MaximumExecutionTime = TimeSpan.FromMinutes(30),
            };
            var context = new OperationContext();
            try {
                await blob.DownloadToStreamAsync(targetStream, accessCondition, options, context,
                    cancellationToken);
            } catch (StorageException storageException) {
                throw new AssetException(
                    $"AzureStorageAssetService.DownloadAsset {assetLink.Url}: {storageException.Message}",
                    storageException
                );
            }
        }
    }
}
