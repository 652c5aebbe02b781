using System;
using System.Reactive;
using System.Reactive.Linq;
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    /// <summary>
    /// A text field's edits and focus changes, as observables.
    /// </summary>
    public class TextFieldEvents
    {
        private readonly NSTextField _textField;

        public TextFieldEvents(NSTextField textField)
        {
            _textField = textField;
        }

        public IObservable<EventPattern<object>> Changed =>
            Observable.FromEventPattern(handler => _textField.Changed += handler, handler => _textField.Changed -= handler);

        /// <summary>
        /// The field taking the focus (editing begins) or losing it (editing ends).
        /// </summary>
        public IObservable<EventPattern<object>> FocusChanged =>
            Observable.FromEventPattern(handler => _textField.EditingBegan += handler, handler => _textField.EditingBegan -= handler)
                .Merge(Observable.FromEventPattern(handler => _textField.EditingEnded += handler, handler => _textField.EditingEnded -= handler));
    }
}
