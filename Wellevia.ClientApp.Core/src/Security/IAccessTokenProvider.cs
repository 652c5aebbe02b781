/*
 * Supplies the current access token as a string, asynchronously.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Security
{
    public interface IAccessTokenProvider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<string> GetAccessToken();
    }
}
