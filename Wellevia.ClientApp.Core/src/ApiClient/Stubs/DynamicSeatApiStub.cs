/*
 * Simulates the dynamic seat service in memory, holding at most one seat in fields that every call
 * reads and changes. Renewing or claiming either reports the seat occupied at random or creates or
 * reuses the seat, refreshes its idle limit and then waits the renewal period before answering.
 * Extending and releasing act only when the caller's session id matches the stored one. The group
 * info call reports the same timing constants and the live seat, if any.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts.DynamicSeats;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ApiClient.Stubs
{
    public class DynamicSeatApiStub : IDynamicSeatsApi
    {
        /// <summary>
        /// Extra seconds a claim or immediate renewal waits after an occupied result.
        /// </summary>
        private const int ConnectionDelay = 2;
        /// <summary>
        /// The three timing constants are in seconds and are also reported to clients by
        /// GetInstitutionGroupInfo.
        /// </summary>
        private const int RenewalSeconds = 15;
        private const int IdleSeconds = 30;
        private const int MaxSessionSeconds = 60;

        private const string SeatGroupRef = "stub-seat-group";

        private string _seatCode;
        private string _sessionId;
        private bool _isSessionExtended;
        private DateTime _sessionMaxTimeExpiration;
        private DateTime _idleTimeExpiration;
        private readonly IConnectivitySettings _connectivitySettings;

        public DynamicSeatApiStub(IConnectivitySettings connectivitySettings)
        {
            _connectivitySettings = connectivitySettings;
        }

        public async Task<DynamicSeatModel> RenewAsync(DynamicSeatInputModel inputModel, CancellationToken cancellationToken)
        {
            var random = new Random();
            // Next(20) yields 0 to 19, and only 0 and 1 map to AlreadyOccupied, so about 1 call in
            // 10 fails.
            var result = random.Next(20) > 1
                ? DynamicSeatClaimResult.SeatIsAvailable
                : DynamicSeatClaimResult.AlreadyOccupied;

            await Task.Delay(_connectivitySettings.FakeLatencyInMilliseconds);

            // An occupied result leaves all stored seat state as it was.
            if (result != DynamicSeatClaimResult.SeatIsAvailable)
            {
                return new DynamicSeatModel { ResultCode = result, SessionId = inputModel?.SessionId };
            }

            // A new seat is made when there is none or when either limit has passed.
            if (string.IsNullOrWhiteSpace(_seatCode)
                || DateTime.UtcNow > _sessionMaxTimeExpiration
                || DateTime.UtcNow > _idleTimeExpiration)
            {
                _seatCode = Guid.NewGuid().ToString();
                // Keeps the caller's session id, or generates a 32-digit hex one when none is
                // given.
                _sessionId = inputModel?.SessionId ?? Guid.NewGuid().ToString("n");
                _isSessionExtended = false;
                // The max limit is set only when a seat is created, so renewals don't move it. A
                // seat made at t=0 ends at t=60 even with renewals at 15, 30 and 45.
                _sessionMaxTimeExpiration = DateTime.UtcNow + TimeSpan.FromSeconds(MaxSessionSeconds);
            }
            // Every successful renewal pushes the idle limit 30 seconds past now.
            _idleTimeExpiration = DateTime.UtcNow + TimeSpan.FromSeconds(IdleSeconds);

            // The model is built before the wait, so it shows the state at renewal time.
            var model = CreateSeatModel(result);

            // Cancelling during this wait throws and drops the model.
            await Task.Delay(TimeSpan.FromSeconds(RenewalSeconds), cancellationToken);
            return model;
        }

        public async Task<DynamicSeatModel> RenewImmediatelyAsync(DynamicSeatInputModel inputModel, CancellationToken cancellationToken)
        {
            var model = await RenewAsync(inputModel, cancellationToken);
            // The extra wait applies only when the seat was not obtained.
            if (model.ResultCode != DynamicSeatClaimResult.SeatIsAvailable)
            {
                await Task.Delay(TimeSpan.FromSeconds(ConnectionDelay), cancellationToken);
            }

            return model;
        }

        public async Task<SeatGroupWithSeatModel> GetInstitutionGroupInfo()
        {
            await Task.Delay(_connectivitySettings.FakeLatencyInMilliseconds);
            // DynamicSeat is null unless a seat is live, and ExtensionPeriod carries the max
            // session length.
            return new SeatGroupWithSeatModel
            {
                SeatGroupInfo = new SeatGroupInfoModel
                {
                    SeatGroupRef = SeatGroupRef,
                    ChannelRef = SeatGroupRef,
                    RenewTime = TimeSpan.FromSeconds(RenewalSeconds),
                    IdleTimeOut = TimeSpan.FromSeconds(IdleSeconds),
                    ExtensionPeriod = TimeSpan.FromSeconds(MaxSessionSeconds)
                },
                DynamicSeat = IsSeatLive() ? CreateSeatModel(DynamicSeatClaimResult.SeatIsAvailable) : null
            };
        }

        /// <summary>
        /// Takes the immediate renewal path, so a claim also waits the full renewal period.
        /// </summary>
        public Task<DynamicSeatModel> Claim(DynamicSeatInputModel inputModel, CancellationToken cancellationToken)
        {
            return RenewImmediatelyAsync(inputModel, cancellationToken);
        }

        /// <summary>
        /// Pushes the session limit out once more; only the seat's own session can extend it.
        /// </summary>
        public async Task<DynamicSeatModel> ExtendSession(DynamicSeatInputModel inputModel, CancellationToken cancellationToken)
        {
            await Task.Delay(_connectivitySettings.FakeLatencyInMilliseconds, cancellationToken);
            // A mismatched or missing session id gets SessionExpired and changes nothing.
            if (!IsSeatLive() || inputModel?.SessionId != _sessionId)
            {
                return new DynamicSeatModel { ResultCode = DynamicSeatClaimResult.SessionExpired, SessionId = inputModel?.SessionId };
            }

            // Both limits restart from now, unlike a renewal, which leaves the max limit fixed.
            _sessionMaxTimeExpiration = DateTime.UtcNow + TimeSpan.FromSeconds(MaxSessionSeconds);
            _idleTimeExpiration = DateTime.UtcNow + TimeSpan.FromSeconds(IdleSeconds);
            _isSessionExtended = true;
            return CreateSeatModel(DynamicSeatClaimResult.SeatIsAvailable);
        }

        /// <summary>
        /// Handled exactly like releasing the session.
        /// </summary>
        public Task<DynamicSeatModel> LeaveScore(DynamicSeatInputModel inputModel, CancellationToken cancellationToken)
        {
            return ReleaseSession(inputModel, cancellationToken);
        }

        public async Task<DynamicSeatModel> ReleaseSession(DynamicSeatInputModel inputModel, CancellationToken cancellationToken)
        {
            await Task.Delay(_connectivitySettings.FakeLatencyInMilliseconds, cancellationToken);
            // The result is always SessionExpired, and the seat code is read before any clearing.
            var model = new DynamicSeatModel { ResultCode = DynamicSeatClaimResult.SessionExpired, SessionId = inputModel?.SessionId, SeatCode = _seatCode };
            // Only the owning session clears the seat; other ids leave it live.
            if (inputModel?.SessionId == _sessionId)
            {
                _seatCode = null;
                _sessionId = null;
            }

            return model;
        }

        private bool IsSeatLive()
        {
            // Both limit checks are inclusive, so a seat is still live at the exact expiry
            // instant.
            return !string.IsNullOrWhiteSpace(_seatCode)
                   && DateTime.UtcNow <= _sessionMaxTimeExpiration
                   && DateTime.UtcNow <= _idleTimeExpiration;
        }

        /// <summary>
        /// SessionExpiryTime is the earlier limit; with max at 60s and idle at 30s from now it is
        /// the idle one.
        /// </summary>
        private DynamicSeatModel CreateSeatModel(DynamicSeatClaimResult result)
        {
            return new DynamicSeatModel
            {
                ResultCode = result,
                SeatCode = _seatCode,
                SessionId = _sessionId,
                IdleTimeExpiration = _idleTimeExpiration,
                SessionMaxTimeExpiration = _sessionMaxTimeExpiration,
                SessionExpiryTime = _sessionMaxTimeExpiration < _idleTimeExpiration ? _sessionMaxTimeExpiration : _idleTimeExpiration,
                IsSessionExtended = _isSessionExtended
            };
        }
    }
}
