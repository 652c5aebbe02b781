/*
 * Gives views and text fields an Events() entry point. Each call builds a new wrapper around the
 * given control, and nothing is cached.
 */
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    /// <summary>
    /// The events of views, as observables.
    /// </summary>
    public static class EventsExtensions
    {
        public static ViewEvents Events(this ViewWithCommand view) => new ViewEvents(view);

        public static ViewEvents Events(this NSView view) => new ViewEvents(view);

        public static TextFieldEvents Events(this NSTextField textField) => new TextFieldEvents(textField);
    }
}
