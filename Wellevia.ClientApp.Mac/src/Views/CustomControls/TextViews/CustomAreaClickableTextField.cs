/*
 * Text field that shows a sequence of LinkTextModel items as one justified, non-editable
 * attributed string, with part of it styled as clickable, and runs a command when that part is
 * clicked. Changing Source, the attribute properties or ParagraphStyle rebuilds the string.
 * UnderlinedText, NavigateCommand and Link instead build a one-item Source that carries the
 * command. A press of any mouse button on the character at AddressCharacterRange.Location runs the
 * model's command or NavigateCommand; other presses go to the base field, and ResetCursorRects
 * shows a pointing hand over that range.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.TextViews
{
    [Register("CustomAreaClickableTextField")]
    public partial class CustomAreaClickableTextField : NSTextField
    {
        private readonly NSString _commandAttribiuteName;

        /// <summary>
        /// SetAttributedString forces this style's alignment to justified on every rebuild,
        /// mutating the object itself, including one passed in through ParagraphStyle.
        /// </summary>
        private NSMutableParagraphStyle _paragraphStyle;
        private NSStringAttributes _commonTextAttribute;
        private NSStringAttributes _clickableTextAttribute;

        /// <summary>
        /// Enumerated many times per rebuild (Aggregate, foreach, Take, Count, ToArray), so a lazy
        /// sequence is re-evaluated each time; pass an array or list.
        /// </summary>
        private IEnumerable<LinkTextModel> _source;
        private string _underlinedText;
        private MvvmCross.Commands.IMvxCommand _navigateCommand;

        #region Constructors

        public CustomAreaClickableTextField()
        {
            ConfigControl();
        }

        public CustomAreaClickableTextField(NSCoder coder) : base(coder)
        {
            ConfigControl();
        }

        public CustomAreaClickableTextField(CGRect frameRect) : base(frameRect)
        {
            ConfigControl();
        }

        /// <summary>
        /// Unlike the three constructors above, this one and the handle constructor skip
        /// ConfigControl, so _paragraphStyle is not created and the field keeps its default
        /// background, border and editability.
        /// </summary>
        protected CustomAreaClickableTextField(NSObjectFlag t) : base(t)
        {
        }

        protected internal CustomAreaClickableTextField(IntPtr handle) : base(handle)
        {
        }

        #endregion

        #region Public Properties

        public NSStringAttributes CommonTextAttribute
        {
            set
            {
                // Assigning the same reference returns early without a rebuild; any other
                // reference, even one with equal content, rebuilds the text.
                if (_commonTextAttribute == value)
                    return;

                _commonTextAttribute = value;

                SetAttributedString();
            }
        }

        public NSStringAttributes ClickableTextAttributes
        {
            set
            {
                if (_clickableTextAttribute == value)
                    return;

                _clickableTextAttribute = value;

                SetAttributedString();
            }
        }

        public NSMutableParagraphStyle ParagraphStyle
        {
            set
            {
                if (_paragraphStyle == value)
                    return;

                _paragraphStyle = value;

                SetAttributedString();
            }
        }

        public IEnumerable<LinkTextModel> Source
        {
            set
            {
                // A new sequence always triggers a rebuild, even with the same items; assigning
                // null makes SetAttributedString return and leaves the current text shown.
                if (_source == value)
                    return;

                _source = value;

                SetAttributedString();
            }
        }

        /// <summary>
        /// The text shown as one link, underlined, that runs NavigateCommand when clicked.
        /// </summary>
        public string UnderlinedText
        {
            get => _underlinedText;
            set
            {
                // Setting null keeps the previous Source and text, because SetUnderlinedLink
                // returns at once.
                _underlinedText = value;
                SetUnderlinedLink();
            }
        }

        public MvvmCross.Commands.IMvxCommand NavigateCommand
        {
            get => _navigateCommand;
            set
            {
                // Setting the command after UnderlinedText rebuilds Source so the link item
                // carries the new command; with no UnderlinedText, the command is only stored and
                // serves as the fallback in ExecuteCommandIfAvailable.
                _navigateCommand = value;
                SetUnderlinedLink();
            }
        }

        /// <summary>
        /// The address a click on the text opens in the browser.
        /// </summary>
        public string Link
        {
            // Each assignment replaces NavigateCommand. The Uri is built and IBrowser resolved
            // only when the command runs, so a malformed address throws on click, not here.
            set => NavigateCommand = new MvvmCross.Commands.MvxAsyncCommand(() => MvvmCross.Mvx.IoCProvider.Resolve<Wellevia.ClientApp.Core.Services.Essentials.IBrowser>().OpenAsync(new Uri(value)));
        }
        #endregion Public Properties

        #region Overrides

        public override void ResetCursorRects()
        {
            base.ResetCursorRects();

            // With an empty range, no hand cursor is added.
            if (AddressCharacterRange.Length == 0)
                return;

            // An empty rect is skipped; otherwise the rect of the range gets the pointing-hand
            // cursor.
            var rect = BoundingRectForCharacterRange(AddressCharacterRange);
            if (rect.IsEmpty == false)
                AddCursorRect(rect, NSCursor.PointingHandCursor);
        }

        public override void MouseDown(NSEvent theEvent)
        {
            // Passing null converts from window coordinates, which is what LocationInWindow uses.
            var point = ConvertPointFromView(theEvent.LocationInWindow, null);
            // Only a press on the exact character at AddressCharacterRange.Location runs the
            // command; a press anywhere else, including later characters of that range, goes to
            // the base handler.
            if (CharacterIndexForPoint(point) == (nint)AddressCharacterRange.Location)
                ExecuteCommandIfAvailable();
            else
                base.MouseDown(theEvent);
        }

        public override void RightMouseDown(NSEvent theEvent)
        {
            // Right-button presses follow the same rule as MouseDown.
            var point = ConvertPointFromView(theEvent.LocationInWindow, null);
            if (CharacterIndexForPoint(point) == (nint)AddressCharacterRange.Location)
                ExecuteCommandIfAvailable();
            else
                base.RightMouseDown(theEvent);
        }

        public override void OtherMouseDown(NSEvent theEvent)
        {
            // Presses of any other button follow the same rule as well.
            var point = ConvertPointFromView(theEvent.LocationInWindow, null);
            if (CharacterIndexForPoint(point) == (nint)AddressCharacterRange.Location)
                ExecuteCommandIfAvailable();
            else
                base.OtherMouseDown(theEvent);
        }

        #endregion Overrides

        #region Private Functionality

        /// <summary>
        /// Builds one attributed string from every item in order, then applies the common
        /// attributes, the clickable range and the justified paragraph style (the field's own
        /// until ParagraphStyle gives another).
        /// </summary>
        private void SetAttributedString()
        {
            // Nothing is built until Source is set; a null Source leaves the current text in
            // place.
            if (_source == null)
                return;

            var resultString = new NSMutableAttributedString();
            // Flattens every item to "common clickable ", each part followed by one space; the
            // replacement positions below are checked against this length.
            var wholeString = _source
                .Aggregate("", (current, linkTextModel) => current + $"{CommonText(linkTextModel)} {ClickableText(linkTextModel)} ");

            LinkTextModel clickableModel = null;

            // i starts at 0 and only advances inside the overflow loop below, not once per item.
            var i = 0;
            foreach (var linkTextModel in _source)
            {
                // Each item contributes its common text plus one space; clickable text enters only
                // through the replacements below.
                var str = new NSMutableAttributedString(CommonText(linkTextModel) + "\x20");     // \x20 stands for space

                // This is 0 while i is 0. Otherwise it is i + 1, plus, for each of the first i
                // items, its common and clickable lengths plus 2 for their spaces. Example: i = 1
                // with a first item of 3 and 4 characters gives 2 + 3 + 4 + 2 = 11.
                var startLocation = i == 0 ? i : i + 1;

                if (i > 0)
                    startLocation += _source.Take(i).Sum(x => CommonText(x).Length + ClickableText(x).Length + 2);

                // ReplacementLocations is called again for the loop, so it must return the same
                // positions both times.
                if (Enumerable.Any(ReplacementLocations(linkTextModel)))
                {
                    foreach (var replacementLocation in ReplacementLocations(linkTextModel))
                    {
                        var pointer = startLocation + replacementLocation;
                        // A position beyond wholeString is carried over into the clickable texts
                        // of the items that follow.
                        if (pointer > wholeString.Length)
                        {
                            // Example: with residue 5 and following clickable texts "abc" and
                            // "defgh", 5 exceeds 3, so residue becomes 5 - 4 = 1 and i moves on; 1
                            // fits in "defgh", so that item is chosen and i ends 2 higher.
                            var residue = pointer - wholeString.Length - 1;
                            LinkTextModel nextItem = null;

                            while (i + 1 < _source.Count() && nextItem == null)
                            {
                                var nextModel = _source.ToArray()[i + 1];
                                var cleanLinkedString = ClickableText(nextModel);
                                if (residue <= cleanLinkedString.Length)
                                    nextItem = nextModel;
                                else
                                    residue = residue - (cleanLinkedString.Length + 1);
                                i++;
                            }

                            // When no following item fits, scanning of this item's positions stops
                            // and its text is appended unchanged.
                            if (nextItem == null)
                                break;
                            var linkedText = new NSMutableAttributedString(ClickableText(nextItem));
                            // Continuing the example, the distance is 5 - 1 = 4: the range (1, 4)
                            // of str is replaced by the whole "defgh", the tail "efgh" is appended
                            // with clickable attributes, and (1, 3) is styled as clickable.
                            var linkedTextDistance = ClickableText(nextItem).Length - residue;
                            str.Replace(new NSRange(residue, linkedTextDistance), linkedText);
                            if (linkedTextDistance < ClickableText(nextItem).Length)
                                str.Append(new NSAttributedString(ClickableText(nextItem).Substring(residue),
                                    _clickableTextAttribute));

                            var clickableNewRange = new NSRange(residue, linkedTextDistance - 1);
                            str.AddAttributes(_clickableTextAttribute, clickableNewRange);
                        }
                        else
                        {
                            // In the in-range case, the clickable text replaces the same number of
                            // characters at the position. The range is saved under this model in
                            // _clickableRanges, the model becomes the one styled after the loop,
                            // and break ends the scan of this item's positions.
                            var linkedText = new NSMutableAttributedString(ClickableText(linkTextModel));
                            var linkedCharacterRange = new NSRange(replacementLocation,
                                ClickableText(linkTextModel).Length);
                            str.Replace(new NSRange(replacementLocation, ClickableText(linkTextModel).Length), linkedText);
                            _clickableRanges[linkTextModel] = linkedCharacterRange;

                            clickableModel = linkTextModel;
                            break;
                        }
                    }
                }

                resultString.Append(str);

            }

            // Common attributes cover the whole string first, so the clickable attributes added
            // next override them wherever both set the same key.
            resultString.AddAttributes(_commonTextAttribute, new NSRange(0, resultString.Length));

            // Only the last model recorded in the loop has its range styled here.
            if (clickableModel != null)
                resultString.AddAttributes(_clickableTextAttribute, _clickableRanges[clickableModel]);

            _paragraphStyle.Alignment = NSTextAlignment.Justified;
            resultString.AddAttribute(NSStringAttributeKey.ParagraphStyle, _paragraphStyle, new NSRange(0, resultString.Length));
            AttributedStringValue = resultString;

            Selectable = true;
        }

        private void SetUnderlinedLink()
        {
            // Without UnderlinedText there is no link item to build.
            if (_underlinedText == null)
                return;

            // A clickable style the caller already set is kept; only a missing one defaults to a
            // single underline.
            _clickableTextAttribute = _clickableTextAttribute ?? new NSStringAttributes { UnderlineStyle = (int)NSUnderlineStyle.Single };
            // A fresh array is a new reference, so the Source setter always rebuilds.
            Source = new[] { new LinkTextModel { Text = _underlinedText, Command = _navigateCommand } };
        }

        private void ConfigControl()
        {
            // Created here so SetAttributedString has a style to set the alignment on.
            _paragraphStyle = new NSMutableParagraphStyle();
            // The field draws text only: no background, no border, not editable.
            DrawsBackground = false;
            Bordered = false;
            Editable = false;

            ClearFocus();
        }

        private void ExecuteCommandIfAvailable()
        {
            // ClickableModel's command wins; NavigateCommand is used when that is null.
            var command = ClickableModel?.Command ?? _navigateCommand;
            // Commands run with a null parameter, and only when CanExecute(null) allows it.
            if (command != null && command.CanExecute(null))
                command.Execute(null);

            ClearFocus();
        }

        private void ClearFocus()
        {
        }

        #endregion Private Functionality

        #region Supporting Classes

        class CommandBoxer : NSObject
        {
            private ICommand _command;

            private CommandBoxer()
            {
            }
        };

        #endregion Supporting Classes
    }
}
