/*
 * A text field cell that centres its text rect vertically with a fixed formula before selecting,
 * drawing and editing. It uppercases its text by rewriting the stored value each time it draws.
 */
using System;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.RoundedTextFields
{
    [Register("RichTextCell")]
    public class RichTextCell : NSTextFieldCell
    {
        public RichTextCell()
        {
            SetLayer();
        }

        public RichTextCell(NSImage image)
            : base(image)
        {
            SetLayer();
        }

        public RichTextCell(string aString)
            : base(aString)
        {
            SetLayer();
        }

        protected internal RichTextCell(IntPtr handle)
            : base(handle)
        {
            SetLayer();
        }

        public RichTextCell(NSCoder coder)
            : base(coder)
        {
            SetLayer();
        }

        private void SetLayer()
        {
        }

        public override void SelectWithFrame(CGRect aRect, NSView inView, NSText editor, NSObject delegateObject,
                                             nint selStart, nint selLength)
        {
            var size = CellSizeForBounds(aRect);

            aRect.Y = aRect.Height / 2 - size.Height / 2 + 8;
            base.SelectWithFrame(aRect, inView, editor, delegateObject, selStart, selLength);
        }

        public override void DrawWithFrame(CGRect cellFrame, NSView inView)
        {
            // This assignment changes StringValue itself, so once the cell has been drawn, reading
            // its value returns the uppercase text.
            StringValue = StringValue.ToUpper();
            var size = CellSizeForBounds(cellFrame);

            // As in CenteredTextCell the Y origin is set outright: a 30-point rect with a 16-point
            // text size gets Y = 15 - 8 + 8 = 15.
            cellFrame.Y = cellFrame.Height / 2 - size.Height / 2 + 8;
            base.DrawWithFrame(cellFrame, inView);
        }

        public override void EditWithFrame(CGRect aRect, NSView inView, NSText editor, NSObject delegateObject,
                                           NSEvent theEvent)
        {
            // Select and edit use the same formula, so editing starts at the offset the text was
            // drawn at.
            var size = CellSizeForBounds(aRect);

            aRect.Y = aRect.Height / 2 - size.Height / 2 + 8;
            base.EditWithFrame(aRect, inView, editor, delegateObject, theEvent);
        }
    }
}
