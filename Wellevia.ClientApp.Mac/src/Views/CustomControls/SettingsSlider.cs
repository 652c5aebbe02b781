/*
 * Defines slider drawing for settings. A base cell puts four tick marks below the bar and exposes
 * two theme colors. A subclass draws an enlarged knob, passes a taller bar rect and fills one tick
 * in the accent color. A registered slider fills its track with the accent color whenever it moves
 * into a window. The cells pick up the tick settings from the base constructors, which all call
 * Initialize.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Mac.Helpers;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    public class PreBigSurSliderCell : SliderCellDifficultyBase
    {

        public override void DrawKnob(CGRect knobRect)
        {
            // Keeps the knob's left edge, moves it up half a point and grows it 3 points in each
            // dimension. For example, a 20×20 knob at y 10 becomes 23×23 at y 9.5.
            var overRect = new CGRect(
                        knobRect.Left,
                        knobRect.Top - 0.5f,
                        knobRect.Width + 3f,
                        knobRect.Height + 3f
                    );

            base.DrawKnob(overRect);
        }

        public override void DrawBar(CGRect aRect, bool flipped)
        {
            // Same origin and width, with four times the height; a 4-point bar becomes 16 points.
            var newBarRect = new CGRect
            {
                X = aRect.X,
                Y = aRect.Y,
                Height = aRect.Height * 4,
                Width = aRect.Width
            };

            // The tick is filled before the base bar is drawn, so where they overlap the bar
            // paints over it.
            DisplaceTick(newBarRect);

            base.DrawBar(newBarRect, flipped);
        }

        private void DisplaceTick(CGRect rect)
        {
            // With no tick marks nothing is drawn, which also keeps the count out of the divisor
            // below.
            if (TickMarkCount == 0)
            {
                return;
            }

            // Half the bar's width, used as the knob width for placing the tick.
            var knobWidth = rect.Width / 2f;

            var tick1Rect = new CGRect(
                rect.Left,
                rect.Top - 7,
                1,
                (rect.Height / 2) + 2
            );
            // The Location assigned here decides where the tick sits. Example: bar width 200 and 4
            // ticks give knobWidth 100 and x = Left + (100 − 6) / 4 = Left + 23.5, 7 points above
            // Top. With a 16-point bar the tick is 1 point wide and 10 points tall.
            tick1Rect.Location = new CGPoint(rect.Left + (knobWidth - 6f) / TickMarkCount, rect.Top - 7);
            // The tick is filled with the accent color returned by SecondColor.
            SecondColor.SetFill();
            NSGraphics.RectFill(tick1Rect);
        }
    }

    public class SliderCellDifficultyBase : NSSliderCell
    {
        public SliderCellDifficultyBase() : base()
        {
            Initialize();
        }

        public SliderCellDifficultyBase(NSImage image) : base(image)
        {
            Initialize();
        }

        public SliderCellDifficultyBase(string aString) : base(aString)
        {
            Initialize();
        }

        protected internal SliderCellDifficultyBase(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        public SliderCellDifficultyBase(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        protected SliderCellDifficultyBase(NSObjectFlag t) : base(t)
        {
            Initialize();
        }

        /// <summary>
        /// Called from every constructor, so cells created in code or loaded from a nib get the
        /// same tick settings.
        /// </summary>
        private void Initialize()
        {
            TickMarkPosition = NSTickMarkPosition.Below;
            // Four tick marks; DisplaceTick in the subclass divides by this count.
            TickMarkCount = 4;
        }


        protected NSColor MainColor => Colors.SliderTickColor;
        protected NSColor SecondColor => Colors.AccentColor;
    }

    [Register("SettingsSlider")]
    public class SettingsSlider : NSSlider
    {
        public SettingsSlider() : base()
        {
        }

        protected internal SettingsSlider(IntPtr handle) : base(handle)
        {
        }

        public SettingsSlider(NSCoder coder) : base(coder)
        {
        }

        protected SettingsSlider(NSObjectFlag t) : base(t)
        {
        }

        /// <summary>
        /// Also runs when the slider leaves a window; the track color is then set again, which has
        /// no visible effect.
        /// </summary>
        public override void ViewDidMoveToWindow()
        {
            base.ViewDidMoveToWindow();

            ApplyColors();
        }

        private void ApplyColors()
        {
            TrackFillColor = Colors.AccentColor;
        }
    }
}
