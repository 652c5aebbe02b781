using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.TouchTracking
{
    /// <summary>
    /// The key presses of the window, handed to the handlers registered on a dispatcher; the host
    /// reports each key with Raise.
    /// </summary>
    public static class KeyboardDispatcher
    {
        private static readonly List<EventHandler<KeyPressEventArgs>> Handlers = new List<EventHandler<KeyPressEventArgs>>();

        public static void RegisterKeyDownEvent(this IDispatcher dispatcher, EventHandler<KeyPressEventArgs> handler)
        {
            lock (Handlers)
                if (!Handlers.Contains(handler))
                    Handlers.Add(handler);
        }

        public static void UnregisterKeyDownEvent(this IDispatcher dispatcher, EventHandler<KeyPressEventArgs> handler)
        {
            lock (Handlers)
                Handlers.Remove(handler);
        }

        /// <summary>
        /// A key was pressed: each handler gets it until one handles it, the one registered last (the page shown last) first.
        /// </summary>
        public static void Raise(object sender, KeyPressEventArgs args)
        {
            EventHandler<KeyPressEventArgs>[] handlers;
            lock (Handlers)
                handlers = Handlers.AsEnumerable().Reverse().ToArray();
            foreach (var handler in handlers)
            {
                handler(sender, args);
                if (args.Handled)
                    break;
            }
        }
    }
}
