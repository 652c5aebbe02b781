using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;
using ObjCRuntime;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    /// <summary>
    /// Text field that reports value changes made in code.
    /// </summary>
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
        /// Disabling makes the field neither selectable nor editable.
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

        private void Initialize()
        {
        }

        /// <summary>
        /// The callback fires only when the new value differs, so setting the same text twice
        /// notifies once.
        /// </summary>
        public override string StringValue
        {
            set
            {
                // This is a plain comparison, so null and an empty string count as different
                // values.
                if (base.StringValue != value)
                {
                    base.StringValue = value;
                    _setStringValue?.Invoke();
                }
            }
        }
    }
}
