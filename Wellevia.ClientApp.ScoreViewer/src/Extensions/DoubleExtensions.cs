namespace Wellevia.ClientApp.ScoreViewer.Extensions
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// How much is left of the value after the other, e.g. a height below a position.
        /// </summary>
        public static double Diff(this double value, double other)
        {
            return value - other;
        }
    }
}
