// Stand-in for AppKit (macOS host, not available here): NSSliderCell, the value, range and tick marks of a slider.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSSliderCell : NSActionCell
    {
        private double _value;

        public NSSliderCell() { }
        public NSSliderCell(string aString) : base(aString) { }
        public NSSliderCell(NSImage image) : base(image) { }
        public NSSliderCell(IntPtr handle) : base(handle) { }
        public NSSliderCell(NSCoder coder) : base(coder) { }
        protected NSSliderCell(NSObjectFlag t) : base(t) { }

        public virtual double MinValue { get; set; }
        public virtual double MaxValue { get; set; } = 1;
        public virtual nint TickMarkCount { get; set; }
        public virtual nint NumberOfTickMarks { get => TickMarkCount; set => TickMarkCount = value; }
        public virtual NSTickMarkPosition TickMarkPosition { get; set; }
        /// <summary>
        /// This flag is only stored here, and values never snap to tick marks, unlike AppKit when
        /// the knob is dragged.
        /// </summary>
        public virtual bool AllowsTickMarkValuesOnly { get; set; }
        public virtual nfloat KnobThickness { get; set; } = 20;
        public virtual bool IsVertical { get; set; }

        /// <summary>The value, kept within MinValue..MaxValue as the slider keeps it.</summary>
        public virtual double DoubleValue { get => _value; set => _value = Math.Max(MinValue, Math.Min(MaxValue, value)); }

        public override string StringValue
        {
            get => DoubleValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
            set => DoubleValue = double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : MinValue;
        }

        /// <summary>
        /// These draw nothing here; AppKit paints the knob and the track.
        /// </summary>
        public virtual void DrawKnob(CGRect knobRect) { }
        public virtual void DrawKnob() { }
        public virtual void DrawBar(CGRect aRect, bool flipped) { }
    }
}
