using System;

namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    /// <summary>
    /// Labels of remaining print time.
    /// </summary>
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// The time cut down to whole steps of the interval, written as hours and minutes, so with
        /// a one-minute interval 1 day 2 hours 5.5 minutes gives "26:05"; a negative time gives "0:00".
        /// </summary>
        public static string EquivalentLabel(this TimeSpan interval, TimeSpan time)
        {
            var steps = interval > TimeSpan.Zero ? Math.Max(0, time.Ticks / interval.Ticks) : 0;
            var shown = TimeSpan.FromTicks(steps * interval.Ticks);
            return $"{(int)shown.TotalHours}:{shown.Minutes:00}";
        }
    }
}
