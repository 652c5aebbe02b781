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
        /// a one-minute interval 1 day 2 hours 5.5 minutes gives "26:05"; less than one step left gives an empty
        /// label, as no countdown runs (the print rows then show their print button).
        /// </summary>
        public static string EquivalentLabel(this TimeSpan interval, TimeSpan time)
        {
            var steps = interval > TimeSpan.Zero ? Math.Max(0, time.Ticks / interval.Ticks) : 0;
            if (steps == 0)
                return string.Empty;
            var shown = TimeSpan.FromTicks(steps * interval.Ticks);
            return $"{(int)shown.TotalHours}:{shown.Minutes:00}";
        }
    }
}
