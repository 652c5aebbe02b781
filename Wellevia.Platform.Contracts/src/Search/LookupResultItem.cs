/*
 * Describes one lookup entry whose id must be a Guid string while its text, display text, icon
 * list and flag are stored unchecked.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Wellevia.Platform.Contracts.Search
{
    public class LookupResultItem
    {        

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _id;
        public string Id
        {
            get { return _id; }
            set
            {
                // An unparsable or null value is ignored, so the id keeps its last valid value and
                // stays null on a new item; the accepted string keeps its original form.
                if (Guid.TryParse(value, out Guid k)) _id = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _text;
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _displayText;
        public string DisplayText
        {
            get { return _displayText; }
            set
            {
                _displayText = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<string> _instrumentIcons;
        public List<string> InstrumentIcons
        {
            get { return _instrumentIcons; }
            set
            {
                // Kept by reference, so later changes to the caller's list show through here, and
                // duplicates are not removed.
                _instrumentIcons = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _mclEnabled;
        public bool MCLEnabled
        {
            get { return _mclEnabled; }
            set
            {
                _mclEnabled = value;
            }
        }
    }
}
