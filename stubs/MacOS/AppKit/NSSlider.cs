// Stand-in for AppKit (macOS host, not available here): NSSlider, a slider picking a number between MinValue and MaxValue.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSSlider : NSControl
    {
        public NSSlider() { }
        public NSSlider(CGRect frameRect) : base(frameRect) { }
        public NSSlider(IntPtr handle) : base(handle) { }
        public NSSlider(NSCoder coder) : base(coder) { }
        protected NSSlider(NSObjectFlag t) : base(t) { }

        protected override NSCell CreateCell() => new NSSliderCell();

        private NSSliderCell SliderCell => Cell as NSSliderCell ?? (NSSliderCell)(Cell = new NSSliderCell());

        public virtual double MinValue { get => SliderCell.MinValue; set => SliderCell.MinValue = value; }
        public virtual double MaxValue { get => SliderCell.MaxValue; set => SliderCell.MaxValue = value; }
        public virtual nint TickMarksCount { get => SliderCell.TickMarkCount; set => SliderCell.TickMarkCount = value; }
        public virtual NSTickMarkPosition TickMarkPosition { get => SliderCell.TickMarkPosition; set => SliderCell.TickMarkPosition = value; }
        public virtual bool AllowsTickMarkValuesOnly { get => SliderCell.AllowsTickMarkValuesOnly; set => SliderCell.AllowsTickMarkValuesOnly = value; }
        public virtual bool IsVertical { get => SliderCell.IsVertical; set => SliderCell.IsVertical = value; }
        /// <summary>
        /// This color is only stored here; AppKit draws the filled part of the track in it.
        /// </summary>
        public virtual NSColor TrackFillColor { get; set; }

        /// <summary>The value, kept within MinValue..MaxValue by the cell.</summary>
        public override double DoubleValue { get => SliderCell.DoubleValue; set => SliderCell.DoubleValue = value; }
        public override int IntValue { get => (int) Math.Round(DoubleValue); set => DoubleValue = value; }
        public override string StringValue { get => SliderCell.StringValue; set => SliderCell.StringValue = value; }
    }
}
