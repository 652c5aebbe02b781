/*
 * Extends a plain NSTextField with a write-only ValidationErrors property and a SetErrorMessage
 * event. The property maps string keys to observable collections of Message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using AppKit;
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Mac.TextViews.ValidationViews
{
    public class ValidationTextView : NSTextField
    {
        private Dictionary<string, ObservableCollection<Message>> _validationErrors;

        public Dictionary<string, ObservableCollection<Message>> ValidationErrors 
        {
            set
            {
            }
        }

        public event EventHandler SetErrorMessage;
    }
}
