/*
 * A rounded search box loaded from a nib: a TextFieldExtendedEvents for typing, a search icon, and
 * a cancel button with its image. The first move into a superview paints the light background and
 * hooks the field and button events. From then on, starting an edit switches to the active style.
 * Each typed change may run the clear command, updates the cancel button and raises
 * SearchTextChanged. The cancel button empties the field, drops focus, runs the clear command and
 * returns to the inactive style. Commands and the transparency flag are set from outside through
 * write-only properties.
 */
using System;
using System.Windows.Input;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Mac.Config;
using Wellevia.Platform.Contracts;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register("RoundedSearchField")]
    public class RoundedSearchField : Base.CustomRoundedViewBase<RoundedSearchField>
    {
        /// <summary>
        /// Run with a null parameter when typing empties the field and when the cancel button is
        /// pressed.
        /// </summary>
        private ICommand _clearCommand;
        private ICommand _editingEndHandler;

        /// <summary>
        /// When true, going back to the inactive style also clears the background and removes the
        /// border.
        /// </summary>
        private bool _makeTransparent;
        private bool _isSetUp;

        private NSColor TransparentColor => NSColor.Clear;
        
        protected NSColor BackgroundColor => NSColor.Clear;
        
        protected NSColor BorderColorInactive => NSColor.Clear;
        
        protected NSColor BorderColorActive => Wellevia.ClientApp.Mac.Helpers.Colors.LibraryTableSearchAndSortBorders;
        
        public NSTextField TextField => txtFld;

        /// <summary>
        /// The field the text is typed in.
        /// </summary>
        public NSTextField CurrentField => txtFld;

        /// <summary>
        /// The typed text; SearchTextChanged reports each edit.
        /// </summary>
        public string SearchText
        {
            get => txtFld.StringValue;
            // Null is stored as an empty string. The assignment goes through the field's own
            // StringValue override.
            set => txtFld.StringValue = value ?? string.Empty;
        }

        public event EventHandler SearchTextChanged;

        /// <summary>
        /// The text as last typed, the source of the edits SearchTextChanged reports.
        /// </summary>
        public string SearchTextSource => SearchText;

        public string PlaceholderText
        {
            get => txtFld.PlaceholderString;
            set => txtFld.PlaceholderString = value;
        }
        
        public NSButton ButtonCanel => btnCancel;
        
        public NSImageView ImageCancel => imgCancel;
        
        public ICommand ClearCommand
        {
            set => _clearCommand = value;
        }
        
        public ICommand EditingEndHandler
        {
            set => _editingEndHandler = value;
        }

        public bool MakeTransparentOnLeave
        {
            set => _makeTransparent = value;
        }

        public string StringValue
        {
            get => txtFld.StringValue;
            set => txtFld.StringValue = value;
        }

        public string Placeholder
        {
            get => txtFld.PlaceholderString;
            set => txtFld.PlaceholderString = value;
        }

        public bool OverrideDeleteBackward { get; set; }

        /// <summary>
        /// The delegate of the field's text.
        /// </summary>
        public INSTextFieldDelegate SearchFieldDelegate
        {
            set => txtFld.Delegate = value;
        }

        public RoundedSearchField(CGRect frameRect) : base(frameRect)
        {
        }

        public RoundedSearchField(string placeholder) : this()
        {
            Placeholder = placeholder;
        }

        public RoundedSearchField()
        {
        }
        
        /// <summary>
        /// A search field placed into the placeholder view and filling it.
        /// </summary>
        public RoundedSearchField(NSView placeholder) : this()
        {
            UIKitLikeExtensions.NSViewExtensions.AddSubviewFillXY(placeholder, this);
        }

        public RoundedSearchField(NSCoder coder) : base(coder)
        {
        }

        protected internal RoundedSearchField(IntPtr handle) : base(handle)
        {
        }

        protected RoundedSearchField(NSObjectFlag t) : base(t)
        {
        }
        
        /// <summary>
        /// Only the first move to a superview adds the handlers and the tracking area.
        /// </summary>
        public override void ViewDidMoveToSuperview()
        {
            // Later moves, for example into another container, would otherwise subscribe the
            // handlers again and add a second tracking area.
            if (_isSetUp)
            {
                return;
            }

            _isSetUp = true;
            // A corner radius of 2 and no border are the resting look; SetVisibleStyleActive adds
            // the border once editing starts.
            CornerRadius = 2;
            var backgroundColor = NSColor.FromRgba(0.98f, 0.98f, 0.98f, 1.00f);
            SetBackgroundColorForLayers(backgroundColor);
            BorderWidth = 0;

            txtFld.EditingBegan += TxtFld_EditingBegan;
            txtFld.EditingEnded += TxtFld_EditingEnded;
            txtFld.Changed += TxtFld_Changed;
            btnCancel.Activated += BtnCancel_Activated;

            // The area covers the bounds as they are now and asks for enter and exit events
            // whether or not the app is active.
            var trackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.MouseEnteredAndExited, this, null);
            AddTrackingArea(trackingArea);
        }

        public override void ViewWillMoveToWindow(NSWindow newWindow)
        {
            // A null window means the view is leaving its window; giving up first responder there
            // ends any editing in the field before it goes.
            if (newWindow == null)
            {
                Window.MakeFirstResponder(null);
            }
        }

        private void TxtFld_EditingBegan(object sender, EventArgs e)
        {
            SetVisibleStyleActive();
        }

        /// <summary>
        /// The clear command runs when an edit leaves the text empty.
        /// </summary>
        private void TxtFld_Changed(object sender, EventArgs e)
        {
            // The command runs only if it is set, the text is empty and CanExecute(null) allows
            // it. Deleting the only character of "a" runs it; a field holding only spaces does
            // not.
            if (_clearCommand != null && String.IsNullOrEmpty(txtFld.StringValue) && _clearCommand.CanExecute(null))
            {
                _clearCommand.Execute(null);
            }

            // The cancel button then follows the new text, and listeners are told last, after the
            // command has run.
            SetCancelButtonVisiblity();
            SearchTextChanged?.Invoke(this, EventArgs.Empty);
        }

        private void TxtFld_EditingEnded(object sender, EventArgs e)
        {
            // After editing ends, the cancel button follows only Enabled and not the text, so an
            // enabled empty field shows it.
            btnCancel.Hidden = !Enabled;
        }

        private void SetVisibileStyleInactive()
        {
            // Background and border change only when transparency on leave was requested; the icon
            // and the cancel controls are reset either way.
            if (_makeTransparent)
            {
                SetBackgroundColorForLayers(TransparentColor);
                BorderWidth = 0;
            }                        

            imgSearch.Image = NSImage.ImageNamed("Search.png");

            imgCancel.Hidden = true;
            btnCancel.Hidden = true;
        }

        private void SetVisibleStyleActive()
        {
            SetBackgroundColorForLayers(BackgroundColor);
            BorderWidth = (int)NSBorderConfig.Width;
            BorderColor = BorderColorActive.CGColor;
            

            imgSearch.Image = NSImage.ImageNamed("Search.png");

            // The cancel controls appear as soon as editing starts, even with empty text, as long
            // as the field is enabled.
            imgCancel.Hidden = !Enabled;
            btnCancel.Hidden = !Enabled;
        }

        private void SetCancelButtonVisiblity()
        {
            // Whitespace counts as empty here, so "  " hides the button even though it would not
            // trigger the clear command.
            btnCancel.Hidden = (!Enabled || String.IsNullOrWhiteSpace(txtFld.StringValue));
        }

        private void BtnCancel_Activated(object sender, EventArgs e)
        {
            // After the text is cleared from code, focus is dropped and the clear command runs
            // directly, without the CanExecute check used when typing.
            txtFld.StringValue = String.Empty;
            Window?.MakeFirstResponder(null);
            _clearCommand?.Execute(null);
            SetVisibileStyleInactive();
        }

        [Outlet]
        private NSButton btnCancel { get; set; }

        [Outlet]
        private NSImageView imgCancel { get; set; }

        [Outlet]
        private NSImageView imgSearch { get; set; }

        [Outlet]
        private TextFieldExtendedEvents txtFld { get; set; }
        
        #region IDisposable

        private void ReleaseDesignerOutlets()
        {
            if (btnCancel != null)
            {
                btnCancel.Dispose();
                btnCancel = null;
            }

            if (imgCancel != null)
            {
                imgCancel.Dispose();
                imgCancel = null;
            }

            if (imgSearch != null)
            {
                imgSearch.Dispose();
                imgSearch = null;
            }

            if (txtFld != null)
            {
                // The field's handlers are removed before it is disposed, so no event reaches this
                // view through a disposed field.
                txtFld.EditingBegan -= TxtFld_EditingBegan;
                txtFld.EditingEnded -= TxtFld_EditingEnded;
                txtFld.Changed -= TxtFld_Changed;
                txtFld.SpecialKeyUp -= TxtFld_SpecialKeyUp;

                txtFld.Dispose();
                txtFld = null;
            }
        }

        #endregion

        private void TxtFld_SpecialKeyUp(TextFieldExtendedEvents obj)
        {
            txtFld.StringValue = String.Empty;
            _editingEndHandler?.Execute(EventArgs.Empty);
        }
    }
}
