/*
 * Centres a text field cell's text vertically. It shrinks the title rectangle to the text height,
 * moves it down by half the spare space, and then draws the interior in that rectangle.
 */
using AppKit;
using CoreGraphics;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    /// <summary>
    /// Text field cell that draws its text centred vertically in the cell's bounds.
    /// </summary>
    public class VerticalCenteringTextFieldCell : NSTextFieldCell
    {
        public override CGRect TitleRectForBounds(CGRect theRect)
        {
            var titleRect = base.TitleRectForBounds(theRect);
            var textHeight = CellSizeForBounds(theRect).Height;

            if (textHeight < titleRect.Height)
            {
                // For example, a 30-point rectangle holding 18-point text moves down 6 and becomes
                // 18 high. Text as tall as the rectangle or taller keeps the base rectangle.
                titleRect.Y += (titleRect.Height - textHeight) / 2;
                titleRect.Height = textHeight;
            }

            return titleRect;
        }

        public override void DrawInteriorWithFrame(CGRect cellFrame, NSView inView)
        {
            base.DrawInteriorWithFrame(TitleRectForBounds(cellFrame), inView);
        }
    }
}
