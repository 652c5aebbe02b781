/*
 * Drives the drawing of one symbol at a time. Start builds the symbol for the chosen type and
 * seeds it with the stored stroke width, colour, scale and radius. Update moves its control point,
 * GetPaths renders it, and Cancel drops it. Each of the four setters stores its value for the next
 * Start and, while drawing, also pushes it to the current symbol under its own rule. Update,
 * GetPaths and IsSymbolBoundToOneAxis need a symbol from Start with no Cancel since.
 */
using System;
using System.Collections.Generic;
using Wellevia.DynamicSymbols.Symbols;
using Wellevia.DynamicSymbols.Models;

namespace Wellevia.DynamicSymbols
{
    public class DynamicSymbolsHandler : IDynamicSymbolsHandler
    {
        private readonly Settings _settings;

        /// <summary>
        /// Null until Start and again after Cancel; the null-forgiving operators below assume
        /// callers keep that order.
        /// </summary>
        private Symbols.DynamicSymbol? _currentSymbol;

        private float _strokeWidth;
        private float _radius;
        /// <summary>
        /// Until Color is set, every channel is 0, the same as Color.Transparent.
        /// </summary>
        private Color _color;
        private float _scale;
        
        public DynamicSymbolsHandler(Settings settings)
        {
            _settings = settings;
        }

        public bool IsDrawing { get; private set; }
        
        public float StrokeWidth
        {
            set
            {
                // IsDrawing is tested first, so the dereference never runs without a symbol.
                // Symbols bound to one axis keep the width they started with.
                if (IsDrawing && !_currentSymbol!.IsSymbolBoundToOneAxis)
                {
                    _currentSymbol.StrokeWidth = value;
                }
                
                _strokeWidth = value;
            }
        }

        public float Radius
        {
            set
            {
                // Only SlurSymbol and FreeSlurSymbol implement ICurvedSymbol, so other symbols
                // ignore a radius change.
                if (IsDrawing && _currentSymbol is ICurvedSymbol curvedSymbol)
                {
                    curvedSymbol.Radius = value;
                }

                _radius = value;
            }
        }

        public Color Color
        {
            set
            {
                if (IsDrawing)
                {
                    _currentSymbol!.Color = value;
                }

                _color = value;
            }
        }

        public float Scale
        {
            set
            {
                if (IsDrawing && !_currentSymbol!.IsSymbolBoundToOneAxis)
                {
                    _currentSymbol.Scale = value;
                }

                _scale = value;
            }
        }

        /// <summary>
        /// Throws when no symbol is current, before Start or after Cancel.
        /// </summary>
        public bool IsSymbolBoundToOneAxis => _currentSymbol!.IsSymbolBoundToOneAxis;

        public void Start(DynamicSymbolType symbolType, Point startPoint)
        {
            // An unknown type throws before any state changes, so a previous symbol stays current.
            var symbol = symbolType switch
            {
                DynamicSymbolType.Bracket => (Symbols.DynamicSymbol)new BracketSymbol(_settings, startPoint),
                DynamicSymbolType.Arrow => new ArrowSymbol(_settings, startPoint),
                DynamicSymbolType.Line => new LineSymbol(_settings, startPoint),
                DynamicSymbolType.WhiteBox => new WhiteBoxSymbol(_settings, startPoint),
                DynamicSymbolType.Slur => new SlurSymbol(_settings, startPoint, _radius),
                DynamicSymbolType.Staff => new StaffSymbol(_settings, startPoint),
                DynamicSymbolType.Loudness => new LoudnessSymbol(_settings, startPoint),
                DynamicSymbolType.FreeBracket => new FreeBracketSymbol(_settings, startPoint),
                DynamicSymbolType.FreeSlur => new FreeSlurSymbol(_settings, startPoint, _radius),
                _ => throw new ArgumentOutOfRangeException(nameof(symbolType), symbolType, null)
            };

            symbol.StrokeWidth = _strokeWidth;
            symbol.Color = _color;

            // StaffSymbol derives directly from DynamicSymbol, so it is not given the scale and
            // keeps the default 0.
            if (symbol is SingleElementDynamicSymbol singleElementDynamicSymbol)
            {
                singleElementDynamicSymbol.Scale = _scale;
            }

            // Replaces any symbol already in progress without needing Cancel.
            _currentSymbol = symbol;

            IsDrawing = true;
        }


        /// <summary>
        /// Moves only the control point; the start point fixed by Start never changes.
        /// </summary>
        public void Update(Point point)
        {
            _currentSymbol!.UpdateControlPosition(point);
        }

        public void Cancel()
        {
            // The stored settings survive, so the next Start reuses them.
            _currentSymbol = null;
            IsDrawing = false;
        }

        public IEnumerable<Path> GetPaths()
        {
            return _currentSymbol!.GetPaths();
        }

    }
}
