namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    /// <summary>
    /// Sizes, in points, of the parts of the cells.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// An instrument cover is a square of this side.
        /// </summary>
        public const float DefaultCoverHeight = 35f;

        public const float CoverHorizontalSpace = 8f;

        /// <summary>
        /// The height of a part's open movements list.
        /// </summary>
        public const float DefaultMovementRowsHeight = 120f;
    }
}
