/*
 * Account identity requests by email: a password reset and a magic sign-in link, each cancellable
 * and each reporting an OperationResult.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Security;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IIdentityService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<OperationResult> ResetPassword(string email, CancellationToken cancellationToken);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<OperationResult> GetMagicLink(string email, CancellationToken cancellationToken);
    }
}
