/*
 * Declares running an upload from its info, cancellable by token, returning an int.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IUploadProcess
    {
        Task<int> Run(IUploadInfo uploadInfo, CancellationToken token);
    }
}
