using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp.Views.Forms;
using SkiaSharp;
using Wellevia.ClientApp.Core.Controls;
using Wellevia.DynamicSymbols;
using Wellevia.DynamicSymbols.Models.Scores;
using Wellevia.ClientApp.ScoreViewer.Rendering;

namespace Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ColourPicker : ContentView
    {
        public event EventHandler<EventArgs> ColourChosen;
        public ColourPicker()
        {
            InitializeComponent();
        }

        async void ColourPickerSelection(object sender, EventArgs e)
        {
            // Grows to 120% and back over 200 ms in total before the event fires, so listeners run
            // after the animation.
            await this.ScaleTo(1.2, 100, Easing.CubicInOut);
            await this.ScaleTo(1, 100);
            ColourChosen?.Invoke(this, e);
        }

        /// <summary>
        /// Left empty on purpose; the handler exists only to absorb the touch.
        /// </summary>
        void ContentViewDown(object sender, EventArgs e)
        {
            //Prevents touch to pass through the control
        }
    }
}
