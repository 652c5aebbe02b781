using System;
using Wellevia.DynamicSymbols;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PenSizePicker : ContentView
    {
        public event EventHandler<EventArgs> PenSizeChosen;
        public PenSizePicker()
        {
            InitializeComponent();
        }

        async void PenSizePickerSelection(object sender, EventArgs e)
        {
            // The 200 ms pulse finishes before PenSizeChosen is raised.
            await this.ScaleTo(1.2, 100, Easing.CubicInOut);
            await this.ScaleTo(1, 100); 
            PenSizeChosen?.Invoke(this, e);
        }

        /// <summary>
        /// Empty on purpose; swallowing the touch keeps it from reaching views beneath.
        /// </summary>
        void ContentViewDown(object sender, EventArgs e)
        {
            //Prevents touch to pass through the control
        }

        /// <summary>
        /// Builds the pen size dot the markup would hold: a round box filling the view that takes the
        /// view's background colour; tapping it chooses it.
        /// </summary>
        private void InitializeComponent()
        {
            var swatch = new BoxView { CornerRadius = 16, WidthRequest = 32, HeightRequest = 32 };
            swatch.SetBinding(BoxView.ColorProperty, new Binding(nameof(BackgroundColor), source: this));
            var tap = new TapGestureRecognizer();
            tap.Tapped += PenSizePickerSelection;
            swatch.GestureRecognizers.Add(tap);
            Content = swatch;
        }

        private void BuildPenSizePickerGrid()
        {
            
        }
    }
}
