using System;
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// Adds click handling to views.
    /// </summary>
    public static class Centraler
    {
        public static void AddGestureRecognizer(NSView view, NSGestureRecognizer gestureRecognizer)
        {
            view.AddGestureRecognizer(gestureRecognizer);
        }

        /// <summary>
        /// A click on the view runs the action.
        /// </summary>
        public static void AddGestureRecognizer(NSView view, Action action)
        {
            view.AddGestureRecognizer(new NSClickGestureRecognizer(action));
        }
    }
}
