/*
 * A text field cell that moves its text rect to a fixed, vertically centred position before
 * selecting, drawing and editing, and shows its text in uppercase without changing the stored
 * value. Using the same formula in all three paths keeps the field editor where the drawn text
 * was.
 */
using System;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.RoundedTextFields
{
    [Register("CenteredTextCell")]
    public class CenteredTextCell : NSTextFieldCell
    {
        public CenteredTextCell()
        {
            SetLayer();
        }

        public CenteredTextCell(NSImage image)
            : base(image)
        {
            SetLayer();
        }

        public CenteredTextCell(string aString)
            : base(aString)
        {
            SetLayer();
        }

        protected internal CenteredTextCell(IntPtr handle)
            : base(handle)
        {
            SetLayer();
        }

        public CenteredTextCell(NSCoder coder)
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

            // Y is replaced, not adjusted: a 40-point-high rect with a 17-point cell size gets Y =
            // 40/2 - 17/2 + 8 = 19.5 whatever Y was before, while Height stays 40.
            aRect.Y = aRect.Height / 2 - size.Height / 2 + 8;
            base.SelectWithFrame(aRect, inView, editor, delegateObject, selStart, selLength);
        }

        public override void DrawWithFrame(CGRect cellFrame, NSView inView)
        {
            // Only the rendering is uppercased (see DrawInteriorWithFrame); StringValue is left as stored.
            var size = CellSizeForBounds(cellFrame);

            cellFrame.Y = cellFrame.Height / 2 - size.Height / 2 + 8;
            base.DrawWithFrame(cellFrame, inView);
        }

        public override void DrawInteriorWithFrame(CGRect cellFrame, NSView inView)
        {
            var upper = StringValue.ToUpper();
            // Text that is already uppercase needs no copy, and while the control's field editor
            // is active the base draws the stored text, so it matches what the editor shows.
            if (upper == StringValue || (inView is NSControl control && control.CurrentEditor != null))
            {
                base.DrawInteriorWithFrame(cellFrame, inView);
                return;
            }
            // The copy starts from the cell's attributed value, so its styling carries over while
            // the characters are swapped; using disposes the native copy after drawing.
            using (var shown = new NSMutableAttributedString(AttributedStringValue))
            {
                shown.Replace(new NSRange(0, shown.Length), upper);
                // TitleRectForBounds of the frame that DrawWithFrame already shifted places the
                // text where the base cell would put its title.
                shown.DrawString(TitleRectForBounds(cellFrame));
            }
        }

        public override void EditWithFrame(CGRect aRect, NSView inView, NSText editor, NSObject delegateObject,
                                           NSEvent theEvent)
        {
            var size = CellSizeForBounds(aRect);

            aRect.Y = aRect.Height / 2 - size.Height / 2 + 8;
            base.EditWithFrame(aRect, inView, editor, delegateObject, theEvent);
        }
    }
}
