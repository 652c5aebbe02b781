using System.Runtime.CompilerServices;
using Wellevia.DynamicSymbols.Models;
using SkiaSharp;

namespace Wellevia.DynamicSymbols.SkiaSharp.Extensions
{
    /// <summary>
    /// Converts SkiaSharp points and colours to the engine's own types and forwards each call.
    /// </summary>
    public class SKDynamicSymbolsHandler
    {
        private readonly IDynamicSymbolsHandler _dynamicSymbolsHandler;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SKDynamicSymbolsHandler(Settings settings)
        {
            _dynamicSymbolsHandler = new DynamicSymbolsHandler(settings);
        }
        
        /// <summary>
        /// The given handler is stored as is; a null argument only fails on first use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SKDynamicSymbolsHandler(IDynamicSymbolsHandler dynamicSymbolsHandler)
        {
            _dynamicSymbolsHandler = dynamicSymbolsHandler;
        }

        public float StrokeWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]

            set
            {
                _dynamicSymbolsHandler.StrokeWidth = value;
            }
        }

        public float Radius {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _dynamicSymbolsHandler.Radius = value;
            }
        }

        public SKColor Color {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // SKColor components are passed in red, green, blue, alpha order. Alpha comes
                // last, not first as in SKColor's packed value.
                _dynamicSymbolsHandler.Color = new Color(value.Red, value.Green, value.Blue, value.Alpha);
            }
        }

        public float Scale
        {
            [MethodImpl(MethodImplOptions.NoInlining)]

            set
            {
                _dynamicSymbolsHandler.Scale = value;
            }
        }


        /// <summary>
        /// Read-only here. Start and Cancel on the engine change this state.
        /// </summary>
        public bool IsDrawing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dynamicSymbolsHandler.IsDrawing; }
        }

        public bool IsSymbolBoundToOneAxis
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dynamicSymbolsHandler.IsSymbolBoundToOneAxis; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start(DynamicSymbolType type, SKPoint point)
        {
            // Only X and Y are copied into the engine's Point. The same conversion is used in
            // Update, so start and update positions share one coordinate space.
            _dynamicSymbolsHandler.Start(type, new Point(point.X, point.Y));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(SKPoint point)
        {
            _dynamicSymbolsHandler.Update(new Point(point.X, point.Y));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cancel()
        {
            _dynamicSymbolsHandler.Cancel();
        }
    }
}
