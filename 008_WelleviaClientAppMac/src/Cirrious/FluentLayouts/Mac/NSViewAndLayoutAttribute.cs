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
    }
}
