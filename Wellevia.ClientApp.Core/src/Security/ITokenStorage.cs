/*
 * Async storage for TokenData. Get yields a nullable TokenData, so callers must handle null; Store
 * saves the data and Delete removes it.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Security
{
    public interface ITokenStorage
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<TokenData?> Get();

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task Store(TokenData tokenData);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task Delete();
    }
}
