/*
 * Base for every drawable symbol. It holds a fixed start point, a control point that the pointer
 * moves, and the stroke width, colour and scale that the handler pushes in. Subclasses build their
 * shapes from these in GetPaths, calling CreatePath for each outline so that the colour and width
 * current at that moment are copied in.
 */
using System.Collections.Generic;
using Wellevia.DynamicSymbols.Models;

namespace Wellevia.DynamicSymbols.Symbols
{
    abstract internal class DynamicSymbol
    {
        private readonly Settings _settings;
        
        protected Settings Settings => _settings;
        public Point StartPoint { get; }
        public Point ControlPoint { get; protected set; }

        private float _strokeWidth;
        private Color _color;
        private float _scale;

        public float StrokeWidth
        {
            get => _strokeWidth;
            set => _strokeWidth = value;
        }

        public Color Color
        {
            get => _color;
            set => _color = value;
        }

        public float Scale
        {
            get => _scale;
            set => _scale = value;
        }

        public abstract bool IsSymbolBoundToOneAxis { get; }
        public abstract IEnumerable<Path> GetPaths();

        public DynamicSymbol(Settings settings, Point startPoint)
        {
            _settings = settings;
            this.StartPoint = startPoint;

            // Until the first update the control point equals the start, so GetPaths draws a
            // zero-length shape.
            this.ControlPoint = startPoint;
        }

        /// <summary>
        /// BracketSymbol calls this and then derives its direction, while SlurSymbol flattens the
        /// point before passing it here.
        /// </summary>
        public virtual void UpdateControlPosition(Point controlPoint)
        {
            this.ControlPoint = controlPoint;
        }

        /// <summary>
        /// An empty path in this symbol's colour and stroke width.
        /// </summary>
        protected Path CreatePath(PathStyle style)
        {
            return new Path
            {
                Style = style,
                Color = _color,
                StrokeWidth = _strokeWidth
            };
        }
    }
}
