using System;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    /// <summary>
    /// Hands the search field to the callback each time its text changes.
    /// </summary>
    public class SimpleSearchFieldDelegate : NSTextFieldDelegate
    {
        private readonly RoundedSearchField _searchField;
        private readonly Action<RoundedSearchField> _textChanged;

        public SimpleSearchFieldDelegate(RoundedSearchField searchField, Action<RoundedSearchField> textChanged)
        {
            _searchField = searchField;
            _textChanged = textChanged;
        }

        public override void Changed(NSNotification notification)
        {
            _textChanged?.Invoke(_searchField);
        }
    }
}
