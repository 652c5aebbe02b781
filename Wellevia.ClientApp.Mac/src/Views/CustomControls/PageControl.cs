/*
 * Draws a row of dots centred vertically in the control and highlights one of them. The Circle
 * views are built on the first SetActiveIndex call from the frame at that moment, so the frame
 * must be set first, and later resizes do not move them. Each Circle fills its drawn area gray
 * when active and light gray otherwise, and redraws when its state changes.
 */
using AppKit;
using Foundation;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    public class PageControl : NSView
    {
        private readonly int _count;
        private List<Circle> _circles;

        private nfloat _circleSize;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PageControl(int count, int size)
        {
            _count = count;
            _circleSize = size;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawCircles()
        {
            var spacesCount = _count - 1;

            //The size of frame per circle + single space between two circles
            //which will be half size of width circle.
            var allCirclesFrameWidth = _circleSize * (_count + (spacesCount / 2.0f));
            var frame = this.Frame;
            // Example: count 3, size 10, width 100 gives allCirclesFrameWidth 10×(3+1)=40 and
            // startingPoint (100−40)/2−5=25.
            var startingPoint = (frame.Width - allCirclesFrameWidth) / 2.0 - (_circleSize / 2.0f);

            _circles = new List<Circle>();
            for (var i = 0; i < _count; i++)
            {
                //This is the calculate the single circle frame position while considering the space between two circles.
                var spacesOffset = (_circleSize * 0.5) * i;
                // Each x is startingPoint plus 1.5×size×i, so the example gives x of 25, 40 and
                // 55, each dot 10 wide with 5 between.
                var circleViewFrame = new CoreGraphics.CGRect(startingPoint + spacesOffset, frame.Height / 2.0 - _circleSize / 2.0, _circleSize, _circleSize);
                var circleView = new Circle(circleViewFrame);
                circleView.WantsLayer = true;

                // The first dot starts active. All others start inactive.
                circleView.IsActive = i == 0;

                this.AddSubview(circleView);
                _circles.Add(circleView);
                startingPoint += _circleSize;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetActiveIndex(int index)
        {
            if (_circles == null)
                DrawCircles();
            // An index outside 0 to count−1 leaves every dot inactive.
            for(int i = 0; i < _circles.Count; i++)
            {
                var circle = _circles[i];
                circle.IsActive = index == i;
            }
        }
    }

    class Circle : NSView
    {
        private NSColor fillColor;

        /// <summary>
        /// Write-only; setting it only picks the color and marks the view for redraw, and DrawRect
        /// does the painting.
        /// </summary>
        public bool IsActive
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                fillColor = value ? NSColor.Gray : NSColor.LightGray;
                this.NeedsDisplay = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Circle(CoreGraphics.CGRect frame)
        {
            Frame = frame;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawRect(CoreGraphics.CGRect dirtyRect)
        {
            CoreGraphics.CGRect boundingRect = dirtyRect;

            // The oval is built from dirtyRect, not from the view's bounds.
            var path = NSBezierPath.FromOvalInRect(boundingRect);

            fillColor.Set();
            path.Fill();
        }
    }
}
