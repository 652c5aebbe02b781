using System.Collections.Generic;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    public class PointComparerWithThreshold : IEqualityComparer<SKPoint>
    {
        private float _pointDuplicateThreshold;

        /// <summary>
        /// The threshold is stored as the maximum distance at which two points count as duplicates.
        /// </summary>
        public PointComparerWithThreshold(float threshold)
        {
            _pointDuplicateThreshold = threshold;
        }

        public PointComparerWithThreshold(double threshold) : this((float)threshold)
        {
        }

        public bool Equals(SKPoint first, SKPoint second)
        {
            return SKPoint.Distance(first, second) <= _pointDuplicateThreshold;
        }

        /// <summary>
        /// Points within the threshold of each other must hash alike, so every point hashes the
        /// same.
        /// </summary>
        public int GetHashCode(SKPoint point)
        {
            return 0;
        }
    }
}
