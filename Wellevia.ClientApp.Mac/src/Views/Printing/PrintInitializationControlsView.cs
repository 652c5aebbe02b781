using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.Printing
{
    /// <summary>
    /// The window that follows the preparation of a print of several parts: each part's second
    /// countdown starts when its preparation does.
    /// </summary>
    [Register(nameof(PrintInitializationControlsView))]
    public class PrintInitializationControlsView : NSWindow
    {
        private readonly Dictionary<string, DateTime> _countDownStarts = new Dictionary<string, DateTime>();

        public PrintInitializationControlsView()
        {
        }

        protected internal PrintInitializationControlsView(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Starts the countdown of the named part.
        /// </summary>
        public void StartInitSecondCountDownTimer(string name)
        {
            _countDownStarts[name] = DateTime.UtcNow;
        }
    }
}
