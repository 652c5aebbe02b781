/*
 * Serializes data loads and lets them be stopped. Two flags shared under one lock decide whether a
 * new LoadData call may run. A load that returns StopLoading, or a call to CancelRequest, blocks
 * further loads until Reset is called.
 */
using MvvmCross.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public class DataLoader : IDataLoader
    {
        /// <summary>
        /// Guards both flags, which LoadData, CancelRequest and Reset change from different
        /// threads.
        /// </summary>
        private readonly object _lock;
        private readonly IMvxLog _log;

        public DataLoader()
        {
            _lock = new object();
            IsRequesting = false;
            ShouldContinueRequests = true;
        }

        public bool ShouldContinueRequests { get; private set; }

        public bool IsRequesting { get; private set; }

        /// <summary>
        /// Only lifts the stop. IsRequesting is left as it is, so a load still running continues to
        /// block new ones.
        /// </summary>
        public void Reset()
        {
            ShouldContinueRequests = true;
        }

        /// <summary>
        /// A source that is already cancelled changes nothing. Otherwise it is cancelled, further
        /// loads are stopped, and IsRequesting is cleared even if the load is still running.
        /// </summary>
        public void CancelRequest(CancellationTokenSource cts)
        {
            lock (_lock)
            {
                if (!cts.IsCancellationRequested)
                {
                    cts.Cancel();
                    ShouldContinueRequests = false;
                    IsRequesting = false;
                }
            }
        }

        /// <summary>
        /// Runs one load at a time: a call made while another is running, or after a load asked to
        /// stop, returns without loading.
        /// </summary>
        public async Task LoadData(DataLoadDelegate loadAction)
        {
            lock (_lock)
            {
                if (IsRequesting || !ShouldContinueRequests)
                    return;
                IsRequesting = true;
            }

            try
            {
                // The delegate runs outside the lock, so other callers are not blocked while it
                // awaits. If it throws, the exception propagates after the finally block.
                var result = await loadAction();
                lock (_lock)
                {
                    if (result == DataLoaderResult.StopLoading)
                        ShouldContinueRequests = false;
                }
            }
            finally
            {
                // Cleared in finally, so a failed load still allows the next one.
                lock (_lock)
                    IsRequesting = false;
            }
        }
    }
}
