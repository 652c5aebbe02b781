/*
 * Pairs a seat group's info with one dynamic seat. Unlike the sibling models, both properties have
 * getters and setters that work on their fields, so assigned values can be read back. Either
 * property may be null, since nothing assigns a value at construction.
 */
using System.Diagnostics;

namespace Wellevia.Platform.Contracts.DynamicSeats
{
    public class SeatGroupWithSeatModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SeatGroupInfoModel seatGroupInfo;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DynamicSeatModel dynamicSeat;

        public SeatGroupInfoModel SeatGroupInfo
        {
            get => seatGroupInfo;
            set => seatGroupInfo = value;
        }

        public DynamicSeatModel DynamicSeat
        {
            get => dynamicSeat;
            set => dynamicSeat = value;
        }
    }
}
