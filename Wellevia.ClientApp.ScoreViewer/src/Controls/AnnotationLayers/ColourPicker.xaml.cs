using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp.Views.Forms;
using SkiaSharp;
using Wellevia.DynamicSymbols;
using Wellevia.ClientApp.ScoreViewer.Rendering;

namespace Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ColourPicker : ContentView
    {
        public event EventHandler<EventArgs> ColourChosen;

        /// <summary>
        /// The colour this picker offers: its background colour.
        /// </summary>
        public Color SelectedColour => BackgroundColor;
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

        /// <summary>
        /// Builds the colour swatch the markup would hold: a round box filling the view that takes the
        /// view's background colour; tapping the view chooses it (a BoxView takes no clicks on the Mac).
        /// </summary>
        private void InitializeComponent()
        {
            var swatch = new BoxView { CornerRadius = 16, WidthRequest = 32, HeightRequest = 32 };
            swatch.SetBinding(BoxView.ColorProperty, new Binding(nameof(BackgroundColor), source: this));
            var tap = new TapGestureRecognizer();
            tap.Tapped += ColourPickerSelection;
            GestureRecognizers.Add(tap);
            Content = swatch;
        }
    }
}
