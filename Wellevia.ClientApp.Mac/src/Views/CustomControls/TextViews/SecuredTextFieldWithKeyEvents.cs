/*
 * Secure text field that passes each key-up event, after the base field has processed it, to
 * handlers collected through the write-only KeyUpEvent property. EnterKeyPressed adds a handler
 * that runs a command when Return or keypad Enter is released, and records it so
 * UnsubscribeEnterKeyHandlers can later remove just those handlers; handlers added straight
 * through KeyUpEvent stay.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using MvvmCross.Commands;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.TextViews
{
    public class SecuredTextFieldWithKeyEvents : NSSecureTextField
    {
        /// <summary>
        /// Holds only the handlers made by EnterKeyPressed so they can be removed again; it is null
        /// until the first call and after unsubscribing.
        /// </summary>
        List<EventHandler<NSEvent>> _enterKeyEventHandlerList;

        // KeyCode of NumPad Enter is 76, as per https://forums.xamarin.com/discussion/92814/any-idea-on-nsevent-keycode-for-enter-on-keypad
        // https://doc.xamarin.com/api/AppKit/NSEvent/
        public const ushort KeyCodeEnter = 36;
        public const ushort KeyCodeNumPadEnter = 76;

        EventHandler<NSEvent> _keyUpHandlers;

        /// <summary>
        /// Assigning adds a handler rather than replacing the existing ones; null is ignored, and
        /// nothing can be removed through this property.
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

        public SecuredTextFieldWithKeyEvents()
        {
        }

        public SecuredTextFieldWithKeyEvents(NSCoder coder) : base(coder)
        {
        }

        public SecuredTextFieldWithKeyEvents(CoreGraphics.CGRect frameRect) : base(frameRect)
        {
        }

        protected internal SecuredTextFieldWithKeyEvents(IntPtr handle) : base(handle)
        {
        }

        protected SecuredTextFieldWithKeyEvents(NSObjectFlag t) : base(t)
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
        /// The command runs when the key is released, not pressed. Each call adds another handler,
        /// so two calls with one command run it twice per Enter.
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

            // Nulling the list lets a later EnterKeyPressed start a fresh one.
            _enterKeyEventHandlerList = null;
        }

        #endregion
    }
}
