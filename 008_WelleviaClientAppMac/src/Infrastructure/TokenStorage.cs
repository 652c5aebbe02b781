using System.Runtime.CompilerServices;
using Foundation;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Security;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// Holds the last used account alongside a lock object.
    /// </summary>
    public class TokenStorage : ITokenStorage
    {
        private readonly object _lock;

        private ServiceAccount _lastUsedAccount;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TokenStorage()
        {
        }
    }
}
