/*
 * Adjusts how NSTextField text is laid out. Underline replaces the field's text with a centered,
 * single-underlined attributed copy. SetHeightForLines sets the field's line limit and, for a
 * field laid out with constraints, swaps its height constraint for one scaled from the intrinsic
 * height.
 */
namespace Wellevia.ClientApp.Mac.UIKitLikeExtensions
{
    using System;
    using System.Linq;
    using AppKit;
    using Foundation;

    public static class TextFieldExtensions
    {
        public static void Underline(this NSTextField textField)
        {
            textField.UsesSingleLineMode = false;
            var attrString = new NSMutableAttributedString(textField.StringValue);
            attrString.AddAttribute(NSStringAttributeKey.UnderlineStyle, NSNumber.FromInt32((int)NSUnderlineStyle.Single), new NSRange(0, textField.StringValue.Length));
            textField.AttributedStringValue = attrString;

            var linkStyle = new NSMutableParagraphStyle { Alignment = NSTextAlignment.Center };

            // This assignment replaces the attributed string set just above, so the final text is
            // underlined and centered.
            textField.AttributedStringValue =
                new NSAttributedString(textField.StringValue,
                   underlineStyle: NSUnderlineStyle.Single,
                   paragraphStyle: linkStyle);

            textField.Cell.BackgroundStyle = NSBackgroundStyle.Normal;
        }

        public static void SetHeightForLines(this NSTextField textField, int lineCount)
        {
            var heightConstraint = textField.IntrinsicContentSize.Height;
            var oldCount = textField.MaximumNumberOfLines;
            textField.MaximumNumberOfLines = lineCount;
            var parent = textField.Superview;

            // there is an existing height constraint that needs to be removed
            if (textField.TranslatesAutoresizingMaskIntoConstraints == false)
            {
                // Only the first height constraint that the field itself holds is removed.
                var current = textField.Constraints.Where(x => x.FirstAttribute == NSLayoutAttribute.Height).FirstOrDefault();
                if (current != null)
                {
                    textField.RemoveConstraint(current);
                }
                // Scales the intrinsic height read at this point by lineCount over the old line
                // limit, with an old limit of 0 counted as 1. Example: height 34, old limit 2, new
                // limit 3 gives 34 * 3 / 2 = 51.
                heightConstraint = textField.IntrinsicContentSize.Height * lineCount / Math.Max(oldCount, 1);
                textField.AddConstraint(NSLayoutConstraint.Create(textField, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1, heightConstraint));
            }
        }
    }
}
