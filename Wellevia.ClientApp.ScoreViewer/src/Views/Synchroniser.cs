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

        public async Task WaitWhileSynchronisationRunningAsync()
        {
            await _running.WaitAsync();
            _running.Release();
        }
    }
}
