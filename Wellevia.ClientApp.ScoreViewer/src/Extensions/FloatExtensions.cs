using System;

namespace Wellevia.ClientApp.ScoreViewer.Extensions
{
    /// <summary>
    /// Comparisons of offsets and lookups in sorted arrays of offset anchors.
    /// </summary>
    public static class FloatExtensions
    {
        /// <summary>
        /// The difference below which two offsets count as the same.
        /// </summary>
        private const float Tolerance = 0.001f;

        public static bool IsEqualTo(this float value, float other)
        {
            return Math.Abs(value - other) < Tolerance;
        }

        /// <summary>
        /// The last anchor below the value, or 0 when there is none.
        /// </summary>
        public static float PreviousOrDefault(this float[] anchors, float value)
        {
            var index = Array.FindLastIndex(anchors, anchor => anchor < value && !anchor.IsEqualTo(value));
            return index < 0 ? default : anchors[index];
        }

        /// <summary>
        /// The first anchor above the value, or the value itself when there is none.
        /// </summary>
        public static float NextOrCurrent(this float[] anchors, float value)
        {
            var index = Array.FindIndex(anchors, anchor => anchor > value && !anchor.IsEqualTo(value));
            return index < 0 ? value : anchors[index];
        }

        /// <summary>
        /// The index of the anchor nearest to the value; the first of two equally near.
        /// </summary>
        public static int ClosestIndexFrom(this float value, float[] anchors)
        {
            var closest = 0;
            for (var i = 1; i < anchors.Length; i++)
            {
                if (Math.Abs(anchors[i] - value) < Math.Abs(anchors[closest] - value))
                {
                    closest = i;
                }
            }
            return closest;
        }
    }
}
