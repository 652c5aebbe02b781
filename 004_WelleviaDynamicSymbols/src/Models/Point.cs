namespace Wellevia.DynamicSymbols.Models
{
    /// <summary>
    /// Coordinates are write-only; the default value is (0, 0).
    /// </summary>
    public struct Point
    {
        private float _x;
        private float _y;

        public float X
        {
            set => _x = value;
        }

        public float Y
        {
            set => _y = value;
        }

        public Point(float x, float y)
        {
            this._x = x;
            this._y = y;
        }
    }
}
