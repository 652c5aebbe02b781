/*
 * SignalR-based multilogin contract: initialise from a session limit response and close-score
 * callback, open the connection cancellably, and close it for a device id.
 */
using System;
using Wellevia.Platform.Contracts.Profiles;
using System.Threading;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services.Multilogin
{
    public interface ISignalRMultiloginService
    {
        void Initialize(ScoreSessionLimitResponseModel scoreSessionLimitResponseModel, Func<Task> closeScoreAction);
        Task OpenConnection(CancellationToken cancellationToken);
        Task CloseAsync(string deviceId);
    }
}
