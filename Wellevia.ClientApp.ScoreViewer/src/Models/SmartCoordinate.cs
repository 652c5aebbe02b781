/*
 * Holds one x, y point of a stroke, set through the constructor or the write-only X and Y
 * properties.
 */
namespace Wellevia.ClientApp.ScoreViewer.Models
{
    public class SmartCoordinate
    {
        private double _x;
        private double _y;

        public SmartCoordinate(double x, double y)
        {
            _x = x;
            _y = y;
        }

        public double X
        {
            set => _x = value;
        }

        public double Y
        {
            set => _y = value;
        }
    }
}
