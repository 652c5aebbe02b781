using System;
using System.Reactive.Linq;
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    /// <summary>
    /// A view's mouse downs, as an observable: a view with a command reports its own clicks, any
    /// other view the clicks its click recognizer sees.
    /// </summary>
    public class ViewEvents
    {
        private readonly NSView _view;

        public ViewEvents(NSView view)
        {
            _view = view;
        }

        public IObservable<NSView> MouseDown => Observable.Create<NSView>(observer =>
        {
            var subscribed = true;
            if (_view is ViewWithCommand viewWithCommand)
            {
                viewWithCommand.AddClickAction(_ =>
                {
                    if (subscribed)
                        observer.OnNext(_view);
                });
            }
            else
            {
                _view.AddGestureRecognizer(new NSClickGestureRecognizer(() =>
                {
                    if (subscribed)
                        observer.OnNext(_view);
                }));
            }
            return () => subscribed = false;
        });
    }
}
