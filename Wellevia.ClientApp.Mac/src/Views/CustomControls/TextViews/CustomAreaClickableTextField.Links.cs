using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.TextViews
{
    /// <summary>
    /// Reads this program's LinkTextModel (one text and its command) as the field's pieces, and
    /// finds the characters under a point from the measured text.
    /// </summary>
    public partial class CustomAreaClickableTextField
    {
        private readonly Dictionary<LinkTextModel, NSRange> _clickableRanges = new Dictionary<LinkTextModel, NSRange>();

        /// <summary>
        /// A link's text is the whole piece shown, and all of it is clickable from its start.
        /// </summary>
        private static string CommonText(LinkTextModel model) => model.Text ?? string.Empty;

        private static string ClickableText(LinkTextModel model) => model.Text ?? string.Empty;

        private static IEnumerable<int> ReplacementLocations(LinkTextModel model) => new[] { 0 };

        /// <summary>
        /// The last link of the current source that got a clickable range.
        /// </summary>
        private LinkTextModel ClickableModel => _source?.LastOrDefault(_clickableRanges.ContainsKey);

        private NSRange AddressCharacterRange
        {
            get
            {
                var model = ClickableModel;
                return model == null ? new NSRange(0, 0) : _clickableRanges[model];
            }
        }

        /// <summary>
        /// Index of the character whose measured extent holds the point's x; the text's length
        /// when the point lies after the last character.
        /// </summary>
        private nint CharacterIndexForPoint(CGPoint point)
        {
            var text = AttributedStringValue;
            for (var i = 1; i <= text.Length; i++)
            {
                if (text.Substring(0, i).Size.Width > point.X)
                    return i - 1;
            }

            return text.Length;
        }

        private CGRect BoundingRectForCharacterRange(NSRange range)
        {
            var text = AttributedStringValue;
            if (range.Location + range.Length > text.Length)
                return CGRect.Empty;

            var x = text.Substring(0, (nint)range.Location).Size.Width;
            var width = text.Substring((nint)range.Location, (nint)range.Length).Size.Width;
            return new CGRect(x, 0, width, Bounds.Height);
        }
    }
}
