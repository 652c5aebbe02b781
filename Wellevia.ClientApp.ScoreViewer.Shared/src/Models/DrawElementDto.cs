using System;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    /// <summary>
    /// One stroke, text or symbol on a page, stored as JSON inside the page annotation rather than
    /// in a table of its own.
    /// </summary>
    public class DrawElementDto
    {
        public string Id { get; set; }

        public string LayerId { get; set; }

        public bool IsSmartPen { get; set; }
        
        public bool IsSimplified { get; set; }

        public bool Undone { get; set; }

        public string Svg { get; set; }

        public string Color { get; set; }

        public float StrokeWidth { get; set; }

        public string BlendMode { get; set; }

        public string Style { get; set; }

        public float TextSize { get; set; }

        public string Typeface { get; set; }

        public string Text { get; set; }

        public float X { get; set; }

        public float Y { get; set; }

        /// <summary>
        /// Canvas and screen sizes are kept so the element can be scaled to another canvas or
        /// device.
        /// </summary>
        public double CanvasWidth { get; set; }

        public double CanvasHeight { get; set; }

        /// <summary>
        /// Uses DateTime, so times read back by SQLite-net or JSON may differ in kind from the
        /// value written.
        /// </summary>
        public DateTime TimeAdded { get; set; }

        public bool IsAntiAlias { get; set; }

        public ushort Version { get; set; }

        public string PathFillType { get; set; }

        // scale of the drawing pixels on screen
        public double CanvasScale { get; set; }

        // The display density of the screen (pixels per dip)
        public double ScreenScale { get; set; }

        // The resolution width of the screen. Depends on device
        public double ScreenResolutionWidth { get; set; }

        // The resolution height of the screen. Depends on device
        public double ScreenResolutionHeight { get; set; }

        public int Tool { get; set; }

        public string PresetSymbolId { get; set; }
    }
}
