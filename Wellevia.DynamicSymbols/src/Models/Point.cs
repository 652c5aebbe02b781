/*
 * A mutable pair of float coordinates, used as the start, control and pen positions throughout the
 * symbols and paths.
 */
namespace Wellevia.DynamicSymbols.Models
{
    /// <summary>
    /// The default value is (0, 0).
    /// </summary>
    public struct Point
    {
        private float _x;
        private float _y;

        /// <summary>
        /// As a struct, a Point is copied on assignment, so setting X on a copy leaves the original
        /// unchanged.
        /// </summary>
        public float X
        {
            get => _x;
            set => _x = value;
        }

        public float Y
        {
            get => _y;
            set => _y = value;
        }

        public Point(float x, float y)
        {
            this._x = x;
            this._y = y;
        }
    }
}
