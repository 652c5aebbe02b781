using System;
using AppKit;
using Foundation;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols;

namespace Wellevia.ClientApp.Mac.Views.Helper
{
    /// <summary>
    /// A size slider with the label that shows its value.
    /// </summary>
    public static class SizeControlExtensions
    {
        /// <summary>
        /// The slider of a symbol's size: whole sizes from 10 to 100, a tick every 10.
        /// </summary>
        public static void SetUpOptimizedSizeSlider(this PresetSymbolSlider slider, NSView owner)
        {
            slider.SetupSlider(10, 100);
            slider.TickMarksCount = 10;
            slider.AllowsTickMarkValuesOnly = false;
        }

        /// <summary>
        /// The slider starts at the value read, and each move of it stores its value and shows it
        /// in the label (rounded to the decimals given).
        /// </summary>
        public static void AddControl(this NSView view, NSObject owner, NSTextField label, NSSlider slider, int decimals, Func<double> readValue, Action storeValue)
        {
            slider.DoubleValue = readValue();
            label.StringValue = Math.Round(slider.DoubleValue, decimals).ToString();
            slider.Activated += (sender, e) =>
            {
                storeValue();
                label.StringValue = Math.Round(slider.DoubleValue, decimals).ToString();
            };
        }

        /// <summary>
        /// Runs the action now on the main thread, or posts it there from another thread.
        /// </summary>
        public static void DoOnMainQueueIfRequired(this NSView view, Action action)
        {
            if (NSThread.IsMain)
                action();
            else
                view.BeginInvokeOnMainThread(action);
        }
    }
}
