/*
 * Polling-based multilogin contract: start polling with a close-score callback, and clean up.
 */
using System;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services.Multilogin
{
    public interface IPollingMultiloginService
    {
        void StartPolling(Func<Task> closeScoreAction);
        void Cleanup();
    }
}
