/*
 * Downloads the asset an AssetLink names into a stream the caller supplies.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public interface IAssetService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task Download(AssetLink assetLink, Stream targetStream);

        /// <summary>
        /// A call with two arguments binds to the other overload, because C# prefers the candidate
        /// that needs no omitted optional parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task Download(AssetLink assetLink, Stream targetStream, CancellationToken cancellationToken = default(CancellationToken));
    }
}
