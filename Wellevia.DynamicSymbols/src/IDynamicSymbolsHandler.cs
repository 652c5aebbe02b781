using System.Collections.Generic;
using Wellevia.DynamicSymbols.Models;

namespace Wellevia.DynamicSymbols
{
    /// <summary>
    /// Draws one symbol at a time: Start it at a point, Update its control point as the pointer
    /// moves, read its paths, and Cancel to drop it.
    /// </summary>
    public interface IDynamicSymbolsHandler
    {
        float StrokeWidth { set; }
        float Radius { set; }
        Color Color { set; }
        float Scale { set; }
        bool IsDrawing { get; }
        bool IsSymbolBoundToOneAxis { get; }

        void Start(DynamicSymbolType symbolType, Point startPoint);
        void Update(Point point);
        void Cancel();

        /// <summary>
        /// The paths of the symbol in progress.
        /// </summary>
        IEnumerable<Path> GetPaths();
    }
}
