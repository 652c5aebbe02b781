/*
 * Carries one drawn element of a page annotation, holding path markup, text, styling, position,
 * and the canvas and screen sizes it was drawn on.
 */
using Newtonsoft.Json;

namespace Wellevia.Platform.Contracts.Profiles
{
    public class DrawElementModel
    {
        public string Id { get; set; }
        public string LayerId { get; set; }
        public bool IsSmartPen { get; set; }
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
        public double CanvasWidth { get; set; }
        public double CanvasHeight { get; set; }
        public System.DateTime TimeAdded { get; set; }
        /// <summary>
        /// Version is a ushort, so it ranges from 0 to 65535.
        /// </summary>
        public ushort Version { get; set; }
        public string PathFillType { get; set; }
        /// <summary>
        /// These nullable members may be left unset, so null stays distinct from false or zero when
        /// the data lacks them.
        /// </summary>
        public bool? IsSimplified { get; set; }
        public double? CanvasScale { get; set; }
        public double? ScreenScale { get; set; }
        public double? ScreenResolutionWidth { get; set; }
        public double? ScreenResolutionHeight { get; set; }
        public int? Tool { get; set; }
        public string PresetSymbolId { get; set; }
        public string ClientVersion { get; set; }
    }
}
