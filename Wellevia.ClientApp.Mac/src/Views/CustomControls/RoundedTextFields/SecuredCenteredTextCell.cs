/*
 * A secure, masked text field cell that moves its text rect to the same vertically centred
 * position as CenteredTextCell before selecting, drawing and editing, with no uppercasing. Keeping
 * the three formulas identical keeps the field editor aligned with the drawn masked text.
 */
using System;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.RoundedTextFields
{
    [Register("SecuredCenteredTextCell")]
    public class SecuredCenteredTextCell : NSSecureTextFieldCell
    {
        public SecuredCenteredTextCell()
        {
            SetLayer();
        }

        public SecuredCenteredTextCell(string aString)
        {
            SetLayer();
        }

        protected internal SecuredCenteredTextCell(IntPtr handle)
            : base(handle)
        {
            SetLayer();
        }

        public SecuredCenteredTextCell(NSCoder coder)
            : base(coder)
        {
            SetLayer();
        }

        protected SecuredCenteredTextCell(NSObjectFlag t)
            : base(t)
        {
        }

        private void SetLayer()
        {
        }

        public override void SelectWithFrame(CGRect aRect, NSView inView, NSText editor, NSObject delegateObject,
                                             nint selStart, nint selLength)
        {
            var size = CellSizeForBounds(aRect);

            // Y ignores the incoming origin: a 36-point rect whose text size is 20 points high
            // gets Y = 18 - 10 + 8 = 16.
            aRect.Y = aRect.Height / 2 - size.Height / 2 + 8;
            base.SelectWithFrame(aRect, inView, editor, delegateObject, selStart, selLength);
        }

        public override void DrawWithFrame(CGRect cellFrame, NSView inView)
        {
            var size = CellSizeForBounds(cellFrame);

            // Drawing goes through the secure base class, so masking the characters is left to
            // NSSecureTextFieldCell.
            cellFrame.Y = cellFrame.Height / 2 - size.Height / 2 + 8;
            base.DrawWithFrame(cellFrame, inView);
        }

        public override void EditWithFrame(CGRect aRect, NSView inView, NSText editor, NSObject delegateObject,
                                           NSEvent theEvent)
        {
            // Editing repeats the offset so the field editor opens over the masked text rather
            // than at the rect's top.
            var size = CellSizeForBounds(aRect);

            aRect.Y = aRect.Height / 2 - size.Height / 2 + 8;
            base.EditWithFrame(aRect, inView, editor, delegateObject, theEvent);
        }
    }
}
