using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Extensions
{
    /// <summary>
    /// Builds the decorations of a one-character-per-box entry (such as a PIN): one underline box
    /// per character in a stack view, each holding a placeholder label, over a text field whose own
    /// text is not shown.
    /// </summary>
    public static class TextFieldPeculiarities
    {
        /// <summary>
        /// Fills <paramref name="underlines"/> with boxes whose bottom line is
        /// <paramref name="lineHeight"/> points high and arranges them in the stack view.
        /// </summary>
        public static void CreateUnderline(NSStackView stackView, NSBox[] underlines, int lineHeight)
        {
            for (var i = 0; i < underlines.Length; i++)
            {
                var box = new NSBox
                {
                    BoxType = NSBoxType.Custom,
                    BorderWidth = 0,
                    TranslatesAutoresizingMaskIntoConstraints = false
                };
                box.WantsLayer = true;
                box.Layer.BorderWidth = lineHeight;
                underlines[i] = box;
                stackView.AddArrangedSubview(box);
            }
        }

        /// <summary>
        /// Fills <paramref name="placeholders"/> with labels showing <paramref name="placeholder"/>,
        /// each inside the stack view's arranged box at the same position.
        /// </summary>
        public static void CreatePlaceholders(NSStackView stackView, NSTextField[] placeholders, char placeholder)
        {
            var boxes = stackView.ArrangedSubviews;
            for (var i = 0; i < placeholders.Length; i++)
            {
                var label = new NSTextField
                {
                    StringValue = placeholder.ToString(),
                    Editable = false,
                    Selectable = false,
                    Bordered = false,
                    DrawsBackground = false,
                    Alignment = NSTextAlignment.Center
                };
                placeholders[i] = label;
                if (i < boxes.Length)
                {
                    boxes[i].AddSubview(label);
                    label.Frame = boxes[i].Bounds;
                }
            }
        }

        /// <summary>
        /// The field keeps the keyboard input; its text is drawn in <paramref name="textColor"/>
        /// (clear, so only the decorations show) with no border, background or focus ring.
        /// </summary>
        public static void SetupTextFLd(NSTextField textField, NSColor textColor)
        {
            textField.TextColor = textColor;
            textField.Bordered = false;
            textField.DrawsBackground = false;
            textField.FocusRingType = NSFocusRingType.None;
        }

        /// <summary>
        /// Positions before <paramref name="inputLength"/> are shown as typed (the last typed one
        /// with its own attributes), the rest as placeholders; each underline takes the colour of
        /// its position's text.
        /// </summary>
        public static void SetupPlaceholders(NSTextField[] placeholders, NSBox[] underlines, int inputLength,
                                             NSStringAttributes typedAttributes, NSStringAttributes lastTypedAttributes,
                                             NSStringAttributes placeholderAttributes)
        {
            for (var i = 0; i < placeholders.Length; i++)
            {
                var attributes = i >= inputLength ? placeholderAttributes
                    : i == inputLength - 1 ? lastTypedAttributes : typedAttributes;
                placeholders[i].AttributedStringValue = new NSAttributedString(placeholders[i].StringValue, attributes);
                if (i < underlines.Length && attributes.ForegroundColor != null)
                {
                    underlines[i].Layer.BorderColor = attributes.ForegroundColor.CGColor;
                }
            }
        }
    }
}
