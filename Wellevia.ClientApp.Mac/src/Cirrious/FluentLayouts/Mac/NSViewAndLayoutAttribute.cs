using System;
using AppKit;
namespace Cirrious.FluentLayouts.Mac
{
    public class NSViewAndLayoutAttribute
    {
        /// <summary>
        /// Pairs a view with one layout attribute; both are fixed at construction.
        /// </summary>
        private readonly NSView _view;
        private readonly NSLayoutAttribute _attribute;

        public NSViewAndLayoutAttribute(NSView view, NSLayoutAttribute attribute)
        {
            _view = view;
            _attribute = attribute;
        }

        public NSView View => _view;

        public NSLayoutAttribute Attribute => _attribute;

        /// <summary>
        /// The attribute equals what the layout is then given (another view's attribute).
        /// </summary>
        public FluentLayout EqualTo()
        {
            return new FluentLayout(_view, _attribute, NSLayoutRelation.Equal, 0);
        }

        /// <summary>
        /// The attribute lies on the same one of the other view (its margins are its edges on this
        /// platform).
        /// </summary>
        public FluentLayout LayoutMargins(NSView view)
        {
            return new FluentLayout(_view, _attribute, NSLayoutRelation.Equal, view, _attribute, 1, 0);
        }
    }
}
