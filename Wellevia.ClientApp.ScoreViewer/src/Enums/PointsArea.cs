namespace Wellevia.ClientApp.ScoreViewer.Enums
{
    /// <summary>
    /// Describing the area of generated points
    /// </summary>
    public enum PointsArea
    {
        /// <summary>
        /// Inside is 0, the default value.
        /// </summary>
        Inside = 0,
        Outside = 1,
        Average = 2,
    }
}
