using System;
using Wellevia.DynamicSymbols.Models;

namespace Wellevia.DynamicSymbols.Symbols
{
    internal class WhiteBoxSymbol : SingleElementDynamicSymbol
    {
        /// <summary>
        /// Bound to one axis; stroke width and scale are fixed once drawing starts.
        /// </summary>
        public override bool IsSymbolBoundToOneAxis => true;

        public WhiteBoxSymbol(Settings settings, Point startPoint) : base(settings, startPoint)
        {
        }

        /// <summary>
        /// A white filled rectangle with the start and control points as opposite corners, to
        /// blank out what lies under it whatever colour is selected.
        /// </summary>
        protected override Path GetPath()
        {
            var path = CreatePath(PathStyle.Fill);
            path.Color = Color.White;
            path.AddRect(Math.Min(StartPoint.X, ControlPoint.X), Math.Min(StartPoint.Y, ControlPoint.Y),
                Math.Max(StartPoint.X, ControlPoint.X), Math.Max(StartPoint.Y, ControlPoint.Y));

            return path;
        }
    }
}
