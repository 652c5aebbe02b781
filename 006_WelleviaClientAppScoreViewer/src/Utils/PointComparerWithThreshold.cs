namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    public class PointComparerWithThreshold
    {
        private float _pointDuplicateThreshold;

        /// <summary>
        /// The threshold is stored as the maximum distance at which two points count as duplicates.
        /// </summary>
        public PointComparerWithThreshold(float threshold)
        {
            _pointDuplicateThreshold = threshold;
        }
    }
}
