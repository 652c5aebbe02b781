using System;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.Controls.Fonts;
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    /// <summary>
    /// An NSView that reports every mouse down to Callback, so a cell can react to clicks anywhere
    /// on it.
    /// </summary>
    [Register("ViewWithCommand")]
    public class ViewWithCommand : NSView
    {
        public Action<object> Callback { set; get; } = null;
        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            var obj = new NSObject();
            // Callback receives a new empty NSObject; a null Callback is skipped.
            if (Callback != null) Callback(obj);
            
        }

    }
}
