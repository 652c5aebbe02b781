/*
 * Holds a user's practice days and minutes as plain settable properties.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts
{
    public class UserPracticeScheduleModel
    {
        /// <summary>
        /// Day names are free strings, so any spelling or duplicate passes through; the list is
        /// null until assigned.
        /// </summary>
        private List<string> _daysToPractice;
        /// <summary>
        /// Nullable, so null means no minutes were given; no range check rejects zero or negative
        /// values.
        /// </summary>
        private int? _minutesToPractice; 

        public List<string> DaysToPractice { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._daysToPractice; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._daysToPractice = value; } }

        public int? MinutesToPractice { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._minutesToPractice; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._minutesToPractice = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserPracticeScheduleModel()
        {
        }
    }
}
