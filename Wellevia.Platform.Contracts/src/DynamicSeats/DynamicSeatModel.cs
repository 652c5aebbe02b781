using Wellevia.Shared;
using System;

namespace Wellevia.Platform.Contracts.DynamicSeats
{
    /// <summary>
    /// Outcome of a seat claim; ResultCode says whether the remaining fields are meaningful.
    /// </summary>
    public class DynamicSeatModel
    {
        public string SeatCode { get; set; }
        public string SessionId { get; set; }
        public DynamicSeatClaimResult ResultCode { get; set; }
        /// <summary>
        /// Each expiry time limits the session separately: idle time, maximum length and current
        /// expiry.
        /// </summary>
        public DateTime IdleTimeExpiration { get; set; }
        public DateTime SessionMaxTimeExpiration { get; set; }
        public DateTime SessionExpiryTime { get; set; }
        public bool IsSessionExtended { get; set; }

        /// <summary>
        /// When this device last claimed or renewed the seat; kept on the device only.
        /// </summary>
        public DateTime? LastRenewed { get; set; }

        /// <summary>
        /// The institution's seat group the seat was claimed in; kept on the device only.
        /// </summary>
        public SeatGroupWithSeatModel Institution { get; set; }
    }
}
