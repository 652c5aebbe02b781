/*
 * Runs logout and returns an OperationResult; initedByUser is false unless the caller passes true.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Security
{
    public interface ILogoutProcess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<OperationResult> Run(bool initedByUser = false);
    }
}
