/*
 * Label-style text field that every constructor makes transparent and borderless, with a fixed
 * 12-point font, a dark blue-grey colour and tail truncation. Assigned text is trimmed and stored
 * as attributed text that carries the field's current alignment and line breaking, with the wrap
 * width taken from the current bounds. SetLineSpacing rebuilds that text with spacing, font and
 * colour, and TotalVisibleLines compares the wrapped text's height with the visible height. A
 * click runs the command only while EnabledCommand is set.
 */
using System;
using System.Windows.Input;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register("WelleviaTextField")]
    public class WelleviaTextField : NSTextField
    {
        private const float TopIdent = 2;
        
        public ICommand Command
        {
            set => _command = value;
        }
        
        /// <summary>
        /// Clicks run Command only after this is set to true; it starts out false.
        /// </summary>
        public bool EnabledCommand
        {
            set => _enabledCommand = value;
        }

        /// <summary>
        /// The text shown while the pointer is over the field, and the speed it scrolls at.
        /// </summary>
        public string HoverText { get; set; }

        public double HoverSpeed { get; set; }
        
        public override String StringValue
        {
            set
            {
                // The comparison happens before trimming. Setting "  Hi " stores "Hi"; a repeat of
                // "  Hi " rebuilds the text again, while "Hi" is skipped.
                if (base.StringValue != value)
                {
                    // Alignment and line breaking are copied at this point, so changing them later
                    // does not restyle text that is already set.
                    var paragraphStyle = new NSMutableParagraphStyle
                    {
                        Alignment = Alignment,
                        LineBreakMode = LineBreakMode
                    };

                    // The wrap width is the bounds width at the time of assignment and is not
                    // updated here when the field resizes.
                    PreferredMaxLayoutWidth = Bounds.Width;
                    AttributedStringValue = new NSAttributedString(value.Trim(), new NSStringAttributes
                        {
                            ParagraphStyle = paragraphStyle
                        }
                    );

                    NeedsDisplay = true;
                }
            }
        }
        
        private bool _enabledCommand;

        private ICommand _command;

        [Export("initWithFrame:")]
        public WelleviaTextField(CGRect frameRect) : base(frameRect)
        {
            Initialize();
        }

        [Export("init")]
        public WelleviaTextField()
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public WelleviaTextField(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        protected internal WelleviaTextField(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        protected WelleviaTextField(NSObjectFlag t) : base(t)
        {
            Initialize();
        }

        private void Initialize()
        {
            BackgroundColor = NSColor.Clear;
            Bordered = false;
            TextColor = Wellevia.ClientApp.Mac.Helpers.Colors.DarkBlueGrey;
            Font = NSFont.FromFontName("FuturaPT-Book", 12f);
            DrawsBackground = false;
            LineBreakMode = NSLineBreakMode.ByTruncatingTail;
        }

        private void SetMaximumHeight()
        {
            try
            {
                if (Frame.Height < 15)
                {
                    var heightConstraint = NSLayoutConstraint.Create(this, NSLayoutAttribute.Height, NSLayoutRelation.LessThanOrEqual, 0, 15);
                    AddConstraint(heightConstraint);
                }
            }
            catch (Exception)
            {
            }
        }

        protected virtual void StateEnabledChanged(bool currentValue)
        {
        }

        /// <summary>
        /// Lays the current text out again with <paramref name="spacing"/> points between lines,
        /// keeping the field's alignment, line breaking, font and colour.
        /// </summary>
        public void SetLineSpacing(nfloat spacing)
        {
            var paragraphStyle = new NSMutableParagraphStyle
            {
                Alignment = Alignment,
                LineBreakMode = LineBreakMode,
                LineSpacing = spacing
            };
            // Uses base.StringValue, the text as already stored (trimmed if it came through the
            // setter). Font and colour are written into the attributes along with the spacing.
            AttributedStringValue = new NSAttributedString(base.StringValue ?? string.Empty, new NSStringAttributes
                {
                    ParagraphStyle = paragraphStyle,
                    Font = Font,
                    ForegroundColor = TextColor
                }
            );
        }

        /// <summary>
        /// Reports whether the text, wrapped at the field's width, needs more height than the field
        /// shows, so some of it is cut off.
        /// </summary>
        public void TotalVisibleLines(out bool exceedsVisibleLines)
        {
            // The text is measured at the field's width with unlimited height, so it wraps across
            // lines. For a 30-point-high field whose text needs 45 points, the result is true.
            // Heights are compared, not a count of lines.
            var needed = AttributedStringValue.BoundingRectWithSize(new CGSize(Bounds.Width, nfloat.MaxValue), NSStringDrawingOptions.UsesLineFragmentOrigin);
            exceedsVisibleLines = needed.Height > Bounds.Height;
        }

        public override void MouseDown(NSEvent theEvent)
        {
            // The base is not called, so a click does not reach NSTextField's own mouse handling.
            // If the command is disabled, missing or unable to run, the click does nothing here.
            if (_enabledCommand && _command != null && _command.CanExecute(null))
            {
                _command.Execute(null);
            }
        }
    }
}
