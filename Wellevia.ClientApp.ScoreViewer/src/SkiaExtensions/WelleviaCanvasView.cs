/*
 * A SkiaSharp Forms canvas view whose write-only Position and Selected setters store the value and
 * switch IgnorePixelScaling on, so drawing uses device-independent units instead of raw pixels.
 */
using System.Diagnostics.CodeAnalysis;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace Wellevia.ClientApp.ScoreViewer.SkiaExtensions
{
    public class WelleviaCanvasView : SKCanvasView
    {
        private int _position;

        public int Position
        {
            set
            {
                _position = value;
                IgnorePixelScaling = true;
            }
        }

        private bool _selected;

        public bool Selected
        {
            set
            {
                _selected = value;
                IgnorePixelScaling = true;
            }
        }
    }
}
