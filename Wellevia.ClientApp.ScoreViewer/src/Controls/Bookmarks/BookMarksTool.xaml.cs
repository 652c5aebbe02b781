/*
 * A floating bookmark tool bar bound to a BookMarksToolViewModel made in Init. Its colour buttons,
 * repeat marks and skip button run the view model's commands, while the layers button only raises
 * ViewLayerstapped for the host.
 */
using System;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.DynamicSymbols;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookMarksTool : ContentView
    {
        public BookMarksTool()
        {
            InitializeComponent();
        }

        public event EventHandler ViewLayerstapped;
        public BookMarksToolViewModel ViewModel { get; private set; }

        public void Init(IBookmarkManager bookmarkManager, IKdaViewState kdaViewState)
        {
            ViewModel = new BookMarksToolViewModel(bookmarkManager, kdaViewState);
            // While disabled, the layers button cannot raise ViewLayerstapped.
            Layer_Btn.IsEnabled = false;
            BindingContext = ViewModel;
        }

        /// <summary>
        /// Keeps the tool bar over the page it belongs to while the score is moved.
        /// </summary>
        public void SetMatrix(SKMatrix matrix)
        {
            // Only the translation is used and scale and skew are ignored, so a matrix with TransX
            // 120 and TransY -40 moves the bar 120 right and 40 up.
            TranslationX = matrix.TransX;
            TranslationY = matrix.TransY;
        }

        void ViewLayers_Tapped(object sender, EventArgs e)
        {
            // Sends EventArgs.Empty instead of the click's arguments.
            ViewLayerstapped?.Invoke(this, EventArgs.Empty);
        }

        private Button Layer_Btn;

        /// <summary>
        /// Builds the tool bar the markup would hold: one button per bookmark colour, the repeat
        /// and skip toggles, and the layers button.
        /// </summary>
        private void InitializeComponent()
        {
            var bar = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 8 };
            foreach (var color in new[] { BookMarkColor.Red, BookMarkColor.Pink, BookMarkColor.Blue, BookMarkColor.Green })
            {
                var button = new Button { BackgroundColor = Color.FromHex(color), CommandParameter = color, WidthRequest = 32, HeightRequest = 32 };
                button.SetBinding(Button.CommandProperty, nameof(BookMarksToolViewModel.AddBookMark));
                bar.Children.Add(button);
            }
            var repeatStart = new Button { Text = "|:" };
            repeatStart.SetBinding(Button.CommandProperty, nameof(BookMarksToolViewModel.StartRepeatCommand));
            var repeatEnd = new Button { Text = ":|" };
            repeatEnd.SetBinding(Button.CommandProperty, nameof(BookMarksToolViewModel.EndRepeatCommand));
            var skip = new Button { Text = "Skip" };
            skip.SetBinding(Button.CommandProperty, nameof(BookMarksToolViewModel.SkipCommand));
            Layer_Btn = new Button { Text = "Layers" };
            Layer_Btn.Clicked += ViewLayers_Tapped;
            bar.Children.Add(repeatStart);
            bar.Children.Add(repeatEnd);
            bar.Children.Add(skip);
            bar.Children.Add(Layer_Btn);
            Content = bar;
        }
    }
}
