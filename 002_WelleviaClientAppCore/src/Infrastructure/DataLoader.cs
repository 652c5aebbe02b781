using MvvmCross.Logging;
using System.Threading;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public class DataLoader : IDataLoader
    {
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
        /// Re-enables requests after a cancel. IsRequesting is left unchanged.
        /// </summary>
        public void Reset()
        {
            ShouldContinueRequests = true;
        }

        /// <summary>
        /// cts must not be null. Only the first cancel of a given source changes the flags. After
        /// that, ShouldContinueRequests stays false until Reset.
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
    }
}
