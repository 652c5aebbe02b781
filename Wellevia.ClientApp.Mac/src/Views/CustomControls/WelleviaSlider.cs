using System;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    /// <summary>
    /// Slider whose position is bound as an object; ObjectSourceChanged reports each move.
    /// </summary>
    [Register("WelleviaSlider")]
    public class WelleviaSlider : NSSlider
    {
        public WelleviaSlider()
        {
            Activated += (sender, e) => ObjectSourceChanged?.Invoke(this, EventArgs.Empty);
        }

        public WelleviaSlider(IntPtr handle) : base(handle)
        {
            Activated += (sender, e) => ObjectSourceChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ObjectSourceChanged;

        /// <summary>
        /// The slider's position, as a whole number.
        /// </summary>
        public object ObjectSource
        {
            get => IntValue;
            set => IntValue = Convert.ToInt32(value ?? 0);
        }
    }
}
