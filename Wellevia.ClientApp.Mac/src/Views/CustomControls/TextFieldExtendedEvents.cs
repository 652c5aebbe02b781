/*
 * Text field that reports text changes, typed or set in code, through one TextChanged event. It
 * raises SpecialKeyUp when Escape is released and binds an Enter-key command through handlers it
 * inherits from TextFieldWithKeyEvents. Every constructor calls Initialize, which forwards the
 * field's own Changed event to TextChanged. The StringValue override raises TextChanged only for
 * assignments that actually change the text, and runs the StringValueSetted callback first.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;
using ObjCRuntime;
using MvvmCross.Commands;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register("TextFieldExtendedEvents")]
    public class TextFieldExtendedEvents : TextFieldWithKeyEvents
    {
        private const float TopIdent = 2;
        private Action<TextFieldExtendedEvents> _receiveFocus;
        private Action _setStringValue;
        private bool _isEnabled;

        public Action<TextFieldExtendedEvents> FocusReceiving
        {
            set => _receiveFocus = value;
        }

        public Action StringValueSetted
        {
            set => _setStringValue = value;
        }

        /// <summary>
        /// Turns selecting and editing on or off together. There is no getter, and the stored flag
        /// is not read in this class.
        /// </summary>
        public bool IsEnabled
        {
            set
            {
                _isEnabled = value;
                Selectable = _isEnabled;
                Editable = _isEnabled;
            }
        }
        
        [Export("initWithFrame:")]
        public TextFieldExtendedEvents(CGRect frameRect) : base(frameRect)
        {
            Initialize();
        }

        [Export("init")]
        public TextFieldExtendedEvents()
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public TextFieldExtendedEvents(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        protected internal TextFieldExtendedEvents(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        protected TextFieldExtendedEvents(NSObjectFlag t) : base(t)
        {
            Initialize();
        }

        private const ushort KeyCodeEscape = 53;

        /// <summary>
        /// Raised when the text changes, typed by the user or set in code.
        /// </summary>
        public event EventHandler TextChanged;

        /// <summary>
        /// Raised when Escape is released in the field.
        /// </summary>
        public event Action<TextFieldExtendedEvents> SpecialKeyUp;

        /// <summary>
        /// The command runs when Enter is released; a new command replaces the previous one and
        /// null removes it.
        /// </summary>
        public IMvxCommand EnterKeyCommand
        {
            set
            {
                // The old handlers are removed first, so setting a command twice does not run
                // both.
                UnsubscribeEnterKeyHandlers();
                if (value != null)
                {
                    EnterKeyPressed(value);
                }
            }
        }

        private void Initialize()
        {
            // Typed edits reach TextChanged through this handler; assignments from code go through
            // the StringValue override instead.
            Changed += (sender, e) => TextChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sets the text from code; null clears it.
        /// </summary>
        public void SetData(string value)
        {
            // Null becomes an empty string; if the field is already empty, nothing is raised.
            StringValue = value ?? string.Empty;
        }

        public override void KeyUp(NSEvent theEvent)
        {
            // The base handler runs before SpecialKeyUp is raised.
            base.KeyUp(theEvent);
            if (theEvent.KeyCode == KeyCodeEscape)
            {
                SpecialKeyUp?.Invoke(this);
            }
        }

        public override string StringValue
        {
            set
            {
                // Assigning the current text again raises nothing: setting "abc" twice fires
                // TextChanged once. Only the setter is overridden, so reads use the base getter.
                if (base.StringValue != value)
                {
                    base.StringValue = value;
                    _setStringValue?.Invoke();
                    TextChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }
}
