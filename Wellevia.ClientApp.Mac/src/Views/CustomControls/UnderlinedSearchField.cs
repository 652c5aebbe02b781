/*
 * A search box made of a text field, an icon, an underline and a command view. It recolours itself
 * by whether text is present and reports editing to its owner. Whenever the view moves to a
 * window, a private delegate is installed on the text field to forward the begin, change and end
 * of editing. Begin paints the active colours; each change marks the field as filtering and raises
 * Edited. End repaints by whether text remains, raises EndEditing, ends filtering and passes the
 * final text to SelectionChanged.
 */
using System;
using System.ComponentModel;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Commands;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register("UnderlinedSearchField")]
    public partial class UnderlinedSearchField : CustomViewBase<UnderlinedSearchField>, INotifyPropertyChanged
    {
        public enum ESearchFieldIcon
        {
            MagnifyingGlass,
            Keyboard
        }

        private const int SmallFontSize = 16;
        private const int NormalFontSize = 22;

        /// <summary>
        /// Holds the owning field through a weak reference, so the text field's delegate does not
        /// keep its owner alive. Callbacks that arrive after the owner is gone do nothing.
        /// </summary>
        private class UnderlinedSearchFieldDelegate : NSTextFieldDelegate, IDisposable
        {
            private WeakReference<UnderlinedSearchField> _searchFieldReference;

            public UnderlinedSearchFieldDelegate(UnderlinedSearchField searchField) : base()
            {
                _searchFieldReference = new WeakReference<UnderlinedSearchField>(searchField);
            }

            public override void EditingBegan(NSNotification notification)
            {
                if (_searchFieldReference.TryGetTarget(out UnderlinedSearchField searchField))
                {
                    searchField.OnBeginEditing();
                }
            }

            public override void EditingEnded(NSNotification notification)
            {
                if (_searchFieldReference.TryGetTarget(out UnderlinedSearchField searchField))
                {
                    searchField.OnEndEditing();
                }
            }

            public override void Changed(NSNotification notification)
            {
                base.Changed(notification);

                if (_searchFieldReference.TryGetTarget(out UnderlinedSearchField searchField))
                {
                    searchField.OnEditing();
                }
            }

            void IDisposable.Dispose()
            {
                _searchFieldReference = null;
                base.Dispose();
            }
        }

        private ESearchFieldIcon _settedImage;
        private NSColor _inactiveDecorColor;
        private NSColor _inactiveFontColor;
        private NSColor _activeFontColor;
        private bool _isFocused;
        /// <summary>
        /// The last HasInput value reported. It starts false, so an empty field raises nothing
        /// until input first appears.
        /// </summary>
        private bool _prevHasInput;
        private PropertyChangedEventHandler _propertyChanged;
        private IMvxCommand _enterKeyCommand;
        /// <summary>
        /// Set by each text change and cleared by EndFiltering, which raises FinishFiltering only
        /// while this is true.
        /// </summary>
        private bool _isFiltering;

        [Outlet]
        NSImageView img { get; set; }

        [Outlet]
        TextFieldExtendedEvents searchField { get; set; }

        [Outlet]
        NSBox underlineBox { get; set; }

        [Outlet]
        ViewWithCommand viewIcomCommand { get; set; }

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

        public event EventHandler BeginEditing;
        public event EventHandler Edited;
        public event EventHandler EndEditing;

        /// <summary>
        /// Raised with the text the user settled on when editing ends.
        /// </summary>
        public event Action<string> SelectionChanged;

        /// <summary>
        /// Raised on a mouse down in the field.
        /// </summary>
        public event EventHandler Clicked;

        /// <summary>
        /// Raised once the field stops filtering on what is typed.
        /// </summary>
        public event Action FinishFiltering;
        #endregion

        #region Properties
        /// <summary>
        /// The view model the field's text is searched in.
        /// </summary>
        public object ViewModel { get; set; }

        public bool IsEnabled
        {
            set
            {
                base.Enabled = value;
                searchField.Enabled = value;
                img.Enabled = value;
                // The icon view is enabled only when the field is enabled and an enter-key command
                // exists. For example, IsEnabled true with no command leaves it disabled.
                viewIcomCommand.Enabled = value && _enterKeyCommand != null;
            }
        }

        public string StringValue
        {
            get => searchField.StringValue;
            set
            {
                searchField.SetData(value);
            }
        }

        public string PlaceholderString
        {
            set
            {
                searchField.PlaceholderString = value;
            }
        }

        public IMvxCommand EnterKeyCommand
        {
            set
            {
                _enterKeyCommand = value;
                searchField.EnterKeyCommand = value;
                // A non-null command enables the icon view even if IsEnabled was set false
                // earlier.
                viewIcomCommand.Enabled = value != null;
            }
        }

        public System.Windows.Input.ICommand IconCommand
        {
            set
            {
                viewIcomCommand.Command = value;
            }
        }
        #endregion

        public void SetImage(ESearchFieldIcon searchFieldIcon)
        {
            _settedImage = searchFieldIcon;
            // The choice is stored before the image is set. The two icons map to named image
            // assets.
            switch (searchFieldIcon)
            {
                case ESearchFieldIcon.Keyboard:
                    img.Image = NSImage.ImageNamed("ComputerKeyboard");
                    break;
                case ESearchFieldIcon.MagnifyingGlass:
                    img.Image = NSImage.ImageNamed("Search");
                    break;
            }
        }

        #region Constructors
        // We need the coder constructor for the designer to work
        public UnderlinedSearchField(NSCoder coder) : base(coder)
        {
        }

        // We need the handle constructor
        protected internal UnderlinedSearchField(IntPtr handle) : base(handle)
        {
        }

        // We need the CGRect constructor for the DesignTime
        public UnderlinedSearchField(CGRect frameRect) : base(frameRect)
        {
        }

        // We need the NoArgs constructors for the FormsRenderer
        public UnderlinedSearchField() : base()
        {
        }

        // We need the NSObjectFlag constructor for our subclasses
        protected UnderlinedSearchField(NSObjectFlag t) : base(t)
        {
        }

        #endregion

        #region NSView
        public override void ViewWillMoveToWindow(NSWindow newWindow)
        {
            // A new delegate is created on every move, including removal from a window, and
            // replaces the previous one.
            searchField.Delegate = new UnderlinedSearchFieldDelegate(this);
            base.ViewWillMoveToWindow(newWindow);
        }
        #endregion
        public void ResetFocus()
        {
            // Switching off then on leaves the field and icon enabled, and the icon view enabled
            // only if an enter-key command is set.
            IsEnabled = false;
            IsEnabled = true;
        }

        /// <summary>
        /// Null or empty text both count as no input.
        /// </summary>
        protected bool HasInput => !string.IsNullOrEmpty(searchField.StringValue);

        /// <summary>
        /// Stops filtering on the typed text; FinishFiltering is raised only when it was filtering.
        /// </summary>
        public void EndFiltering()
        {
            if (!_isFiltering)
                return;
            // The flag is cleared before raising, so a handler that calls EndFiltering again
            // returns early.
            _isFiltering = false;
            FinishFiltering?.Invoke();
        }

        public override void MouseDown(NSEvent theEvent)
        {
            // Base handling runs before Clicked is raised.
            base.MouseDown(theEvent);
            Clicked?.Invoke(this, EventArgs.Empty);
        }

        #region Private methods
        private void OnBeginEditing()
        {
            // Beginning to edit always paints the active colours, even in an empty field.
            SetColorForInput(true);
            BeginEditing?.Invoke(this, EventArgs.Empty);
        }

        private void OnEditing()
        {
            // Any change, including deleting text, counts as filtering until editing ends or
            // EndFiltering is called.
            _isFiltering = true;
            Edited?.Invoke(this, EventArgs.Empty);
        }

        private void OnEndEditing()
        {
            // The order is: colours by the remaining text, then EndEditing, then FinishFiltering
            // if a change happened, then SelectionChanged with the final text.
            SetColorForInput(HasInput);
            EndEditing?.Invoke(this, EventArgs.Empty);
            // The typed text is the one settled on.
            EndFiltering();
            SelectionChanged?.Invoke(searchField.StringValue);
        }

        /// <summary>
        /// With input the text and underline take the active colour, without it the inactive font
        /// and decoration colours (a colour never set leaves the current one). PropertyChanged
        /// reports HasInput when it changes.
        /// </summary>
        private void SetColorForInput(bool hasInput)
        {
            searchField.TextColor = (hasInput ? _activeFontColor : _inactiveFontColor) ?? searchField.TextColor;
            underlineBox.BorderColor = (hasInput ? _activeFontColor : _inactiveDecorColor) ?? underlineBox.BorderColor;

            // For example, focusing an empty field moves from false to true and raises the event;
            // ending with it still empty moves back to false and raises again.
            if (_prevHasInput != hasInput)
            {
                _prevHasInput = hasInput;
                _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasInput)));
            }
        }

        private void SearchField_FocusReceiving(TextFieldExtendedEvents obj)
        {
            // Focus arriving takes the same path as the delegate's begin notification.
            OnBeginEditing();
        }

        void ReleaseDesignerOutlets()
        {
            if (searchField != null)
            {
                searchField.Dispose();
                searchField = null;
            }

            if (img != null)
            {
                img.Dispose();
                img = null;
            }

            if (underlineBox != null)
            {
                underlineBox.Dispose();
                underlineBox = null;
            }

            if (viewIcomCommand != null)
            {
                viewIcomCommand.Dispose();
                viewIcomCommand = null;
            }
        }
        #endregion
    }
}
