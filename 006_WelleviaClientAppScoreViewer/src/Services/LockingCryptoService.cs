using System.Threading;
using Wellevia.ClientApp.Core.Services;
using PCLCrypto;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    /// <summary>
    /// Derives from CryptoService and holds a semaphore field.
    /// </summary>
    public class LockingCryptoService : CryptoService
    {
        private readonly SemaphoreSlim _semaphoreSlim;
    }
}
