using System;
using Wellevia.ClientApp.ScoreViewer.ViewModels;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
    /// <summary>
    /// A pen size of the palette's picker; choosing it reports the size.
    /// </summary>
    public class PenSizePickerView : ContentView
    {
        public PenSizePickerView(PenSizeSelection penSize)
        {
            SelectedPenSize = penSize;
            var button = new Button { Text = penSize.PenSize.ToString() };
            button.Clicked += (sender, e) => PenSizeChosen?.Invoke(this, EventArgs.Empty);
            Content = button;
        }

        public event EventHandler PenSizeChosen;

        public PenSizeSelection SelectedPenSize { get; }
    }
}
