/*
 * Plain holder for one output shape: SKDynamicSymbolsHandler.GetDrawElements fills one instance
 * per path and a caller reads it to paint with Skia. None of the setters validate input or raise
 * notifications, so the equality checks only skip assignments that would change nothing.
 */
using System;
using System.Runtime.CompilerServices;
using SkiaSharp;

namespace Wellevia.DynamicSymbols.SkiaSharp.Extensions
{
    /// <summary>
    /// Holds one drawable element's outline and style. Each setter skips the store when the
    /// incoming value matches the current one.
    /// </summary>
    public class SKDrawElement
    {
        private SKPath _path;
        private SKColor _color;
        private float _strokeWidth;
        private SKPaintStyle _style;
        
        public SKPath Path
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _path; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_path == value)
                    return;

                _path = value;
            }
        }
        
        public SKColor Color
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _color; }
            [MethodImpl(MethodImplOptions.NoInlining)]

            set
            {
                if (_color == value)
                    return;

                _color = value;
            }
        }
        
        public float StrokeWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _strokeWidth; }
            [MethodImpl(MethodImplOptions.NoInlining)]

            set
            {
                // Only differences below float.Epsilon, the smallest positive float, count as
                // equal, so in practice only an exact match is skipped: 2.0 then 2.0 is skipped,
                // 2.0 then 2.0001 is stored, and a NaN is always stored.
                if (Math.Abs(_strokeWidth - value) < float.Epsilon)
                    return;

                _strokeWidth = value;
            }
        }

        public SKPaintStyle Style
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _style; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_style == value)
                    return;

                _style = value;
            }
        }

        /// <summary>
        /// Until the setters run, Path is null, StrokeWidth is 0, and Color and Style hold their
        /// default values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SKDrawElement()
        {
        }
    }
}
