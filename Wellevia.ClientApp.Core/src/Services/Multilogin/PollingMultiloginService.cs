/*
 * Polls the score availability service on a repeating timer, first after 30 seconds and then every
 * 30 seconds, passing it the caller's close action on each tick. When a check reports the score
 * unavailable, the tick calls Cleanup, which disposes the timer and clears the started flag, so
 * StartPolling can begin again. The flag, shared by StartPolling and Cleanup, stops a second start
 * from creating another timer.
 */
using System;
using System.Reactive.Concurrency;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Infrastructure;

namespace Wellevia.ClientApp.Core.Services.Multilogin
{
    public class PollingMultiloginService : IPollingMultiloginService
    {
        private readonly IScoreAvailabilityService _scoreAvailabilityService;
        private readonly IHubService _hubService;

        /// <summary>
        /// How often the score session is asked for while the hub can't tell us.
        /// </summary>
        private static readonly TimeSpan PollingInterval = TimeSpan.FromSeconds(30);

        private Timer _scoreSessionPollingTimer;
        private bool _pollingInitiated;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PollingMultiloginService(
            IScoreAvailabilityService scoreAvailabilityService,
            IHubService hubService)
        {
            _scoreAvailabilityService = scoreAvailabilityService;
            _hubService = hubService;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartPolling(Func<Task> closeScoreAction)
        {
            // A repeated call while polling is ignored, so the close action from the first call
            // stays in use.
            if (_pollingInitiated)
            {
                return;
            }

            _pollingInitiated = true;
            _scoreSessionPollingTimer = new Timer(async state =>
            {
                var isAvailable = await _scoreAvailabilityService.VerifyAndCloseScore(closeScoreAction);
                if (!isAvailable)
                {
                    Cleanup();
                }
            }, null, PollingInterval, PollingInterval);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cleanup()
        {
            // The null-conditional dispose lets Cleanup run before StartPolling, or twice, without
            // throwing.
            _scoreSessionPollingTimer?.Dispose();
            _scoreSessionPollingTimer = null;
            _pollingInitiated = false;
        }
    }
}
