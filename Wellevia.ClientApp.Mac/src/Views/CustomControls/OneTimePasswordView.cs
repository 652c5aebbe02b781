/*
 * Collects a one-time code through a text field outlet and draws six underlined placeholder labels
 * in a stack view. Setup runs once, when the view first moves into a window. It builds the
 * decorations, subscribes to text changes and asks the field to take keyboard focus. On each text
 * change, the typed length goes to the TextFieldPeculiarities helpers to restyle the slots, and
 * StringValueChanged is raised so a binding can read StringValue back.
 */
using System;
using AppKit;
using MvvmCross.Commands;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using System.ComponentModel;
using Wellevia.ClientApp.Mac.Extensions;
using Foundation;
using CoreGraphics;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register("OneTimePasswordView")]
    public class OneTimePasswordView : CustomViewBase<OneTimePasswordView>, INotifyPropertyChanged
    {
        private const int Spacing = 48;
        private const float FontSize = 20;
        private const float FontWeight = 0.05f;
        /// <summary>
        /// Six slots, matching the count passed to CreateUnderline; both arrays are handed to the
        /// helpers to fill.
        /// </summary>
        private readonly NSTextField[] _placeholders = new NSTextField[6];
        private readonly NSBox[] _underlines = new NSBox[6];
        private bool _isInitialized;
        /// <summary>
        /// These attribute objects are created once, configured in CreateDecorations and reused on
        /// every text change. The typed, last-character and placeholder styles are separate
        /// objects, though all start with the same centred font.
        /// </summary>
        private readonly NSMutableParagraphStyle _paragraphAttribute = new NSMutableParagraphStyle();
        private readonly NSStringAttributes _stringAttribute = new NSStringAttributes();
        private readonly NSStringAttributes _lastCharAttribute = new NSStringAttributes();
        private readonly NSMutableParagraphStyle _paragraphPlaceholderAttribute = new NSMutableParagraphStyle();
        private readonly NSStringAttributes _stringPlaceholderAttribute = new NSStringAttributes();
        private PropertyChangedEventHandler _propertyChanged;

        [Outlet]
        NSStackView stackViewForDecorations { get; set; }

        [Outlet]
        TextFieldExtendedEvents txtFld { get; set; }

        #region Constructors
        // We need the NoArgs constructors for the FormsRenderer
        public OneTimePasswordView() : base()
        {
        }


        // We need the CGRect constructor for the DesignTime
        public OneTimePasswordView(CGRect frameRect) : base(frameRect)
        {
        }

        // Called when created directly from a XIB file
        public OneTimePasswordView(NSCoder coder) : base(coder)
        {
        }

        // We need the handle constructor
        public OneTimePasswordView(IntPtr handle) : base(handle)
        {
        }

        // We need the NSObjectFlag constructor for our subclasses
        public OneTimePasswordView(NSObjectFlag t) : base(t)
        {
        }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                _propertyChanged += value;
            }

            remove
            {
                _propertyChanged -= value;
            }
        } 
        #endregion

        #region NSView
        /// <summary>
        /// Setup runs only the first time the view is added to a window.
        /// </summary>
        public override void ViewWillMoveToWindow(NSWindow newWindow)
        {
            // A null window means the view is being removed, which is ignored. The flag is set
            // before InitView, so setup cannot run a second time.
            if (newWindow != null && !_isInitialized)
            {
                _isInitialized = true;
                InitView();
            }
        } 
        #endregion

        public string StringValue
        {
            // Reads straight from the field, so it reflects typing at once. The setter goes
            // through SetData instead of assigning the field's StringValue.
            get => txtFld.StringValue;
            set
            {
                txtFld.SetData(value);
            }
        }

        /// <summary>
        /// Reports typing, so a two-way binding reads the PIN back.
        /// </summary>
        public event EventHandler StringValueChanged;

        public void SetActionOnEnterKey(IMvxCommand command)
        {
            txtFld.EnterKeyCommand = command;
        }

        public void InitView()
        {
            // The decorations are built before the text handler is attached, because SetupText
            // restyles the arrays they fill.
            CreateDecorations();
            txtFld.TextChanged += SetupText;
            txtFld.BecomeFirstResponder();
        }

        private void CreateDecorations()
        {
            _paragraphAttribute.Alignment = NSTextAlignment.Center;
            _paragraphPlaceholderAttribute.Alignment = NSTextAlignment.Center;
            _stringAttribute.ParagraphStyle = _paragraphAttribute;
            _stringAttribute.Font = NSFont.SystemFontOfSize(FontSize, FontWeight);
            _lastCharAttribute.ParagraphStyle = _paragraphAttribute;
            _lastCharAttribute.Font = NSFont.SystemFontOfSize(FontSize, FontWeight);
            _stringPlaceholderAttribute.ParagraphStyle = _paragraphPlaceholderAttribute;
            _stringPlaceholderAttribute.Font = NSFont.SystemFontOfSize(FontSize, FontWeight);
            // The gap, in points, between the stack's arranged views.
            stackViewForDecorations.Spacing = Spacing;

            TextFieldPeculiarities.CreateUnderline(stackViewForDecorations, _underlines, 6);
            TextFieldPeculiarities.CreatePlaceholders(stackViewForDecorations, _placeholders, '•');
            TextFieldPeculiarities.SetupTextFLd(txtFld, NSColor.Clear);

            // Paints the starting look as if zero characters had been typed.
            SetupDecorations(0);
        }

        private void SetupText(object sender, EventArgs e)
        {
            var input = txtFld.StringValue;
            // Only the length is passed on; for example, after three digits the helper restyles
            // with 3.
            SetupDecorations(input.Length);
            StringValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void SetupDecorations(int inputedTextLength)
        {
            TextFieldPeculiarities.SetupPlaceholders(_placeholders, _underlines,
                                                     inputedTextLength,
                                                     _stringAttribute, _lastCharAttribute,
                                                     _stringPlaceholderAttribute);
        }

        void ReleaseDesignerOutlets()
        {
            // Each outlet is disposed and cleared, so a second call does nothing.
            if (stackViewForDecorations != null)
            {
                stackViewForDecorations.Dispose();
                stackViewForDecorations = null;
            }

            if (txtFld != null)
            {
                txtFld.Dispose();
                txtFld = null;
            }
        }
    }
}
