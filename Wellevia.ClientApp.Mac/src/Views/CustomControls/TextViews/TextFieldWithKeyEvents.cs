/*
 * Plain text field with the same key handling as the secure variant: each key-up, after the base
 * field has processed it, goes to handlers added through the write-only KeyUpEvent.
 * EnterKeyPressed registers and records a handler that runs a command when Return or keypad Enter
 * is released; UnsubscribeEnterKeyHandlers removes only those recorded handlers and leaves any
 * added directly.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using MvvmCross.Commands;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.TextViews
{
    public class TextFieldWithKeyEvents : NSTextField
    {
        /// <summary>
        /// Records just the handlers EnterKeyPressed creates; it stays null until the first call
        /// and is reset to null by UnsubscribeEnterKeyHandlers.
        /// </summary>
        List<EventHandler<NSEvent>> _enterKeyEventHandlerList;

        // KeyCode of NumPad Enter is 76, as per https://forums.xamarin.com/discussion/92814/any-idea-on-nsevent-keycode-for-enter-on-keypad
        // https://doc.xamarin.com/api/AppKit/NSEvent/
        public const ushort KeyCodeEnter = 36;
        public const ushort KeyCodeNumPadEnter = 76;

        EventHandler<NSEvent> _keyUpHandlers;

        /// <summary>
        /// Each assignment appends to the handler chain, a null value is skipped, and the property
        /// offers no way to take a handler off.
        /// </summary>
        public EventHandler<NSEvent> KeyUpEvent
        {
            set
            {
                if (value != null)
                    _keyUpHandlers += value;
            }
        }

        #region Constructors

        public TextFieldWithKeyEvents()
        {
        }

        public TextFieldWithKeyEvents(NSCoder coder) : base(coder)
        {
        }

        public TextFieldWithKeyEvents(CoreGraphics.CGRect frameRect) : base(frameRect)
        {
        }

        protected internal TextFieldWithKeyEvents(IntPtr handle) : base(handle)
        {
        }

        protected TextFieldWithKeyEvents(NSObjectFlag t) : base(t)
        {
        }

        #endregion

        #region Event Handlers

        public override void KeyUp(NSEvent theEvent)
        {
            base.KeyUp(theEvent);
            _keyUpHandlers?.Invoke(this, theEvent);
        }

        #endregion

        #region Public Functionality

        /// <summary>
        /// Fires on key release. Repeated calls stack handlers, so registering one command twice
        /// runs it twice for each Enter.
        /// </summary>
        public void EnterKeyPressed(IMvxCommand command)
        {
            EventHandler<NSEvent> enterKeyUpEvHandler = (sender, e) =>
            {
                if (e.KeyCode == KeyCodeEnter || e.KeyCode == KeyCodeNumPadEnter)
                    command.Execute();
            };

            KeyUpEvent = enterKeyUpEvHandler;

            if (_enterKeyEventHandlerList == null)
                _enterKeyEventHandlerList = new List<EventHandler<NSEvent>>();

            _enterKeyEventHandlerList.Add(enterKeyUpEvHandler);
        }

        public void UnsubscribeEnterKeyHandlers()
        {
            if (_enterKeyEventHandlerList == null)
                return;

            foreach (var keyEventHandler in _enterKeyEventHandlerList)
                _keyUpHandlers -= keyEventHandler;

            // Clearing the list means the next EnterKeyPressed begins a new record.
            _enterKeyEventHandlerList = null;
        }

        #endregion
    }
}
