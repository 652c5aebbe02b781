/*
 * Collects the points of a stroke as SmartCoordinate objects in a list, and keeps grid sizing
 * settings that the constructor fixes.
 */
using System.Collections.Generic;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    public class SmartShape
    {
        private int _target;
        private int _externalGrid;
        private int _thickness;
        private SmartCoordinate _lastCoordinate;
        private readonly List<SmartCoordinate> _smartCordinates;
        private ShapeRequest _shapeRequest;
        private double _width;
        private double _height;
        private double _datumX;
        private double _datumY;
        private int _thresholdWeight;
        private List<List<byte>> apiGrid;

        public SmartShape(SKPath SkPath)
        {
            _smartCordinates = new List<SmartCoordinate>();
            _target = 75;
            _externalGrid = 300;
            // With a grid of 300, 300 * 0.08 gives 24.0, and the cast makes it 24. The cast drops
            // any fraction for other grid sizes.
            _thickness = (int)(_externalGrid * 0.08);
        }

        /// <summary>
        /// This returns the list itself, so any changes a caller makes to it change this shape's
        /// points.
        /// </summary>
        public List<SmartCoordinate> SmartCordinates => _smartCordinates;

        private ShapeRequest ShapeRequest
        {
            set => _shapeRequest = value;
        }

        private double DatumX
        {
            set => _datumX = value;
        }

        private double DatumY
        {
            set => _datumY = value;
        }

        private double Width
        {
            set => _width = value;
        }

        private double Height
        {
            set => _height = value;
        }

        private double ScaleX { get; }

        private double ScaleY { get; }

        /// <summary>
        /// Each call adds one point to the end of the list, so the points stay in the order of the
        /// calls.
        /// </summary>
        private void AddCoordinates(double x, double y, bool pathStartpoint)
        {
            _smartCordinates.Add(new SmartCoordinate(x, y));
        }
    }
}
