/*
 * Declares asynchronous checks on whether a score can stay open, with the step that closes the
 * score passed in by callers as a Func<Task>.
 */
using System;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services.Multilogin
{
    public interface IScoreAvailabilityService
    {
        Task<bool> VerifyScoreAvailability();
        /// <summary>
        /// Defaults are empty strings, so device and instrument are optional.
        /// </summary>
        Task ForceCloseScoreViewer(Func<Task> closeScoreAction, string deviceName = "", string instrumentId = "", bool displayHubError = false);
        Task<bool> VerifyAndCloseScore(Func<Task> closeScoreAction);
        /// <summary>
        /// Device and instrument are required here, unlike ForceCloseScoreViewer, where they
        /// default to empty strings.
        /// </summary>
        Task<bool> AreScoreSessionsAvailable(string deviceName, string instrumentId, string instrumentName, Func<Task> closeScoreAction);
    }
}
