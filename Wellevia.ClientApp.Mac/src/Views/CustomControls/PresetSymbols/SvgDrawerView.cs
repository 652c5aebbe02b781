/*
 * Skia canvas view that draws one SVG symbol from a file path in a chosen colour and scale.
 * SvgViewModel, or CollectionViewModel through a group's first item, sets path, colour and scale
 * and asks for a redraw; the separate setters store values without one. Each draw reads the file,
 * loads it with a style sheet that ToCss builds from the paint, resizes the view to the picture's
 * size times the scale, and draws the picture scaled by the same factor.
 */
using System;
using System.IO;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using SkiaSharp;
using SkiaSharp.Views.Mac;
using Svg.Skia;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols
{
    [Register(nameof(SvgDrawerView))]
    public class SvgDrawerView : SKCanvasView
    {
        #region Member Variables
        string _svgPath;
        SKColor _SymbolColor;
        float _scaleSize = 1;
        double _svgStrokeWidth = 1;
        #endregion

        #region Constructors
        public SvgDrawerView()
        {
        }

        protected internal SvgDrawerView(IntPtr handle) : base(handle)
        {
        }

        public SvgDrawerView(CGRect frame) : base(frame)
        {
        }
        #endregion

        #region Properties
        public SKColor SymbolColor
        {
            set
            {
                _SymbolColor = value;
            }
        }

        public float ScaleSize
        {
            set
            {
                _scaleSize = value;
            }
        }

        public string SvgPath
        {
            set
            {
                _svgPath = value;
            }
        }

        public double SvgStrokeWidth
        {
            set
            {
                _svgStrokeWidth = value;
            }
        }

        /// <summary>
        /// The symbol drawn: its picture, in its colour, scaled by its size (100 is full size).
        /// </summary>
        public IPresetSymbolCollectionItemViewModel SvgViewModel
        {
            set
            {
                _svgPath = value.SvgPath;
                _SymbolColor = SKColor.Parse(value.Color.ToHex());
                // A size of 100 gives a scale of 1; a zero or negative size falls back to 1.
                _scaleSize = value.Size > 0 ? (float)(value.Size / 100) : 1;
                NeedsDisplay = true;
            }
        }

        /// <summary>
        /// A group is drawn as its first symbol.
        /// </summary>
        public PresetSymbolGroupViewModel CollectionViewModel
        {
            set
            {
                // An empty group leaves the current symbol as it was.
                if (value.Items.Count > 0)
                    SvgViewModel = value.Items[0];
            }
        }
        #endregion

        /// <summary>
        /// The paint as a style sheet for every element of the picture: its colour as fill (and as
        /// stroke, with its width, when it strokes).
        /// </summary>
        private static string ToCss(SKPaint paint)
        {
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            var color = $"#{paint.Color.Red:X2}{paint.Color.Green:X2}{paint.Color.Blue:X2}";
            // Invariant culture keeps a point as the decimal mark whatever the locale; alpha 128
            // becomes about 0.502, and opaque red paint with no stroke gives "* { fill: #FF0000;
            // fill-opacity: 1; }".
            var opacity = (paint.Color.Alpha / 255f).ToString(culture);
            var css = $"fill: {color}; fill-opacity: {opacity};";
            if (paint.IsStroke)
                css += $" stroke: {color}; stroke-opacity: {opacity}; stroke-width: {paint.StrokeWidth.ToString(culture)};";
            return "* { " + css + " }";
        }

        #region Drawing
        public override void DrawInSurface(SKSurface surface, SKImageInfo info)
        {
            // Stroke width scales with the symbol, so a width of 1 at scale 1.5 gives 1.5;
            // IsStroke decides whether ToCss adds stroke rules. The file is opened on every draw,
            // so _svgPath must name a readable file before the first one.
            using (SKPaint paint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = _SymbolColor,
                StrokeWidth = (float)(_svgStrokeWidth * _scaleSize),
                IsStroke = _SymbolColor != SkiaSharp.SKColor.Parse("#2C323A") //Condition is added to avoid affecting currently working symbols
            })
            using (var stream = File.OpenRead(_svgPath))
            {
                var svg = new SKSvg();
                svg.Load(stream, new Svg.Model.SvgParameters(null, ToCss(paint)));
              
				// The frame change is animated over 0.2 seconds with ease-out; a picture 40 by 20
				// at scale 1.5 makes the view 60 by 30, placed at the origin.
				NSAnimationContext.RunAnimation(context =>
				{
					context.Duration = 0.2;
					context.TimingFunction = CAMediaTimingFunction.FromName(CAMediaTimingFunction.EaseOut);
					this.WantsLayer = true;
					this.Layer.BackgroundColor = NSColor.Clear.CGColor;
					this.Frame = new CGRect(0, 0, svg.Picture.CullRect.Width  * _scaleSize, svg.Picture.CullRect.Height * _scaleSize);
				});
				// The canvas uses the same scale as the frame, so the drawing matches the resized
				// view.
				surface.Canvas.SetMatrix(SKMatrix.MakeScale(_scaleSize, _scaleSize));
				surface.Canvas.DrawPicture(svg.Picture);
			}
        }
        #endregion
    }
}
