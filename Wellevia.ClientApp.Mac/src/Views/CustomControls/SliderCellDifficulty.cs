/*
 * Draws a difficulty slider cell. The bar is a row of dot images, lit for each tick below the
 * whole part of the current value, plus a rotated arrow image; the knob is a thin black vertical
 * line. With 10 ticks on a 200-point bar and a value of 3.7, a dot sits every 20 points and the
 * first three are lit.
 */
using System;
using AppKit;
using CoreGraphics;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    public class SliderCellDifficulty : SliderCellDifficultyBase
    {
        public override void DrawKnob(CGRect knobRect)
        {
            // The line starts 1.5 points above the floored bottom, rounded half to even: a bottom
            // of 20.4 gives Math.Round(18.5) = 18.
            knobRect.Y = (nfloat)Math.Round(knobRect.Bottom.Floor() - 1.5);
            knobRect.Height = 19;
            knobRect.Width = 1;

            NSColor.Black.Set();
            NSBezierPath.FillRect(knobRect);
        }

        public override void DrawBar(CGRect aRect, bool flipped)
        {
            var ticks = NumberOfTickMarks;

            var tickRect = aRect;
            tickRect.Width = 1;
            tickRect.Height = 8;
            for (int i = 0; i < (int)ticks; i++)
            {
                var imgName = (i < (int)DoubleValue ? "ScreeningDifficulty_PurpleBlueDotOn" : "ScreeningDifficulty_PurpleBlueDot") + ".png";
                var img = NSImage.ImageNamed(imgName);
                var rect = new CGRect(i * (aRect.Width / ticks), 0, tickRect.Width, tickRect.Height);
                img.Draw(rect, CGRect.Empty, NSCompositingOperation.SourceOver, 1, true, null);
            }

            try
            {
                var img = NSImage.ImageNamed("RightArrow.png");
                img.Rotate(-90);
                // With 10 ticks on a 200-point bar the arrow sits at x = 6 × 200 / 7 ≈ 171.4, a
                // third of the bar height down. Any exception in this block only skips the arrow.
                var rect = new CGRect((ticks - 4) * aRect.Width / (ticks - 3), aRect.Height / 3, tickRect.Width, tickRect.Height);
                img.Draw(rect, CGRect.Empty, NSCompositingOperation.SourceOver, 1, true, null);
            }
            catch (Exception)
            {
            }
        }

        private void DisplaceTick(CGRect rect)
        {
        }
    }
}
