using System.Threading;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.ScoreViewer.Services.Repositories
{
    /// <summary>
    /// Lets annotation changes wait while a synchronisation with the server runs.
    /// </summary>
    public class Synchroniser
    {
        private readonly SemaphoreSlim _running = new SemaphoreSlim(1, 1);

        /// <summary>
        /// A synchronisation runs while the returned task has not ended.
        /// </summary>
        public async Task RunAsync(System.Func<Task> synchronisation)
        {
            await _running.WaitAsync();
            try
            {
                await synchronisation();
            }
            finally
            {
                _running.Release();
            }
        }

        public async Task WaitWhileSynchronisationRunningAsync()
        {
            await _running.WaitAsync();
            _running.Release();
        }
    }
}
