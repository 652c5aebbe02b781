/*
 * Slider with a custom-drawn thin knob, and a slider subclass that sets its own range.
 * PresetSymbolSliderCell always draws the bar as flipped and paints the knob as black 2 by 12
 * rectangles. PresetSymbolSlider offers SetupSlider to set the minimum and maximum, and
 * EnableDisableSlider; both pass through ApplyColors, with the enabled flag given where there is
 * one.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross;
using Wellevia.ClientApp.Core.Models;
using SkiaSharp;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols
{
    [Register(nameof(PresetSymbolSliderCell))]
    public class PresetSymbolSliderCell : NSSliderCell
    {
        public PresetSymbolSliderCell()
        {
        }

        public PresetSymbolSliderCell(NSCoder coder) : base(coder)
        {
        }

        public PresetSymbolSliderCell(string aString) : base(aString)
        {
        }

        public PresetSymbolSliderCell(NSImage image) : base(image)
        {
        }

        protected PresetSymbolSliderCell(NSObjectFlag t) : base(t)
        {
        }

        protected internal PresetSymbolSliderCell(IntPtr handle) : base(handle)
        {
        }

        #region Overrides
        public override void DrawBar(CGRect aRect, bool flipped)
        {
            // The flipped argument is ignored and true is passed on; the knob thickness is set to
            // 2 after each bar is drawn.
            base.DrawBar(aRect, true);
            KnobThickness = 2;
        }

        /// <summary>
        /// Fills one 2 by 12 rectangle at the origin and one centred across the knob rectangle,
        /// offset 3 from its Y. For a knob at x 100 that is 20 wide, the inset is 9, so the bar
        /// runs from 109 to 111, centred on 110.
        /// </summary>
        public override void DrawKnob(CGRect knobRect)
        {
            var imageRect = new CGRect(0, 0, 2, 12);
            NSColor.Black.Set();
            NSBezierPath.FillRect(imageRect); 

            var horrizontalInset = knobRect.Width / 2 - 1;
            var newRect = new CGRect(knobRect.X + horrizontalInset, knobRect.Y + 3, 2, 12);
            NSColor.Black.Set();
            NSBezierPath.FillRect(newRect);
        }
        #endregion
    }

    [Register(nameof(PresetSymbolSlider))]
    public class PresetSymbolSlider : NSSlider
    {
        public PresetSymbolSlider()
        {
        }

        protected internal PresetSymbolSlider(IntPtr handle) : base(handle)
        {
        }

        public PresetSymbolSlider(NSCoder coder) : base(coder)
        {
        }

        protected PresetSymbolSlider(NSObjectFlag t) : base(t)
        {
        }

        /// <summary>
        /// Sets the slider range to minValue..maxValue and applies the colours.
        /// </summary>
        public void SetupSlider(int minValue, int maxValue)
        {
            // The range is stored exactly as given.
            MinValue = minValue;
            MaxValue = maxValue;

            ApplyColors();           
        }

        private void ApplyColors(bool isEnabled = true)
        {
        }

        public void EnableDisableSlider(bool isEnabled)
        {
            if(isEnabled)
            {
                ApplyColors();
            }
            else
            {
                ApplyColors(false);
            }
        }
    }
}
