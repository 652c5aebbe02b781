using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models.DynamicSeats;

namespace Wellevia.ClientApp.Core.Services.DynamicSeats
{
    public interface IDynamicSeatsService
    {
        DynamicSeatGroupStatus CurrentSeatGroupStatus { get; }
        string CurrentInstitutionName { get; }
        string CurrentSeatGroupRef { get; }
        bool CurrentInstitutionCanSkipPhoneVerification { get; }
        string CurrentSessionId { get;  }
        bool IsSeatOccupied { get; }
        /// <summary>
        /// Check this before calling TryExtendSeat or TryReleaseSeat.
        /// </summary>
        bool CanExtendOrReleaseSeat { get; }
        bool IsSeatExtended { get; }
        TimeSpan SessionTimeLeft { get; }

        /// <summary>
        /// CallerMemberName fills the argument with the caller's name when none is passed.
        /// </summary>
        Task<DynamicSeatGroupStatus> TryInviteToGroup([CallerMemberName] string callerMamberName = "");

        /// <summary>
        /// Occupy a seat before LeaveScore; StartSeatAutoRenew keeps it held until StopSeatTimers.
        /// </summary>
        Task<SeatOccupationResult> TryOccupySeat();
        Task LeaveScore();

        Task TryExtendSeat();
        Task TryReleaseSeat();
        void StartSeatAutoRenew();
        void StopSeatTimers();
        void Reset();

        /// <summary>
        /// Sends the session of the score to the server when the seat limit was reached.
        /// </summary>
        void TriggerTransmissionInRange(string scoreId);

        /// <summary>
        /// Whether the user sees scores through the seat of an institution right now.
        /// </summary>
        bool GetDynamicSeatAccess(string userId);

        /// <summary>
        /// Handler called as SessionTimeLeft changes.
        /// </summary>
        void SetSessionTimeLeftObserver(EventHandler eventHandler);
    }
}
