/*
 * A Skia-drawn check box toggled by clicks on a separate container view. Each toggle redraws it,
 * painting the checked or unchecked image across the whole canvas and, when checked, stroking a
 * tick path over it in the given colour.
 */
using AppKit;
using CoreGraphics;
using SkiaSharp;
using SkiaSharp.Views.Mac;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    /// <summary>
    /// A check box drawn with Skia over a clickable view: each click of the view checks or unchecks
    /// it; a checked box shows its image with the tick in the box's colour.
    /// </summary>
    public class SKImageCheckBox : SKCanvasView
    {
        private readonly SKColor _color;
        private readonly SKPath _mark;
        private readonly SKImage _checkedImage;
        private readonly SKImage _uncheckedImage;

        public SKImageCheckBox(CGRect frame, ViewWithCommand container, NSColor color, SKPath mark, SKImage checkedImage, SKImage uncheckedImage)
            : base(new CGRect(0, 0, frame.Width, frame.Height))
        {
            // Each AppKit component in the range 0 to 1 is scaled to 0 to 255 and truncated, so
            // 0.5 gives 127.
            _color = new SKColor((byte)(color.RedComponent * 255), (byte)(color.GreenComponent * 255), (byte)(color.BlueComponent * 255), (byte)(color.AlphaComponent * 255));
            _mark = mark;
            _checkedImage = checkedImage;
            _uncheckedImage = uncheckedImage;
            // The container's click handler keeps a reference to this view and flips its state on
            // every click.
            container.AddClickAction(_ => IsChecked = !IsChecked);
        }

        private bool _isChecked;

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                NeedsDisplay = true;
            }
        }

        public override void DrawInSurface(SKSurface surface, SKImageInfo info)
        {
            var canvas = surface.Canvas;
            canvas.Clear(SKColors.Transparent);
            var image = _isChecked ? _checkedImage : _uncheckedImage;
            canvas.DrawImage(image, SKRect.Create(info.Width, info.Height));
            if (!_isChecked)
                return;
            using (var paint = new SKPaint { Color = _color, Style = SKPaintStyle.Stroke, StrokeWidth = 2, IsAntialias = true })
            {
                canvas.Save();
                // The tick is in the image's pixel coordinates. For example, a 24×24 image on a
                // 48×48 canvas scales by 2, so the 2-pixel stroke also draws 4 pixels wide.
                canvas.Scale(info.Width / (float)image.Width, info.Height / (float)image.Height);
                canvas.DrawPath(_mark, paint);
                canvas.Restore();
            }
        }
    }
}
