using System;
using System.Runtime.CompilerServices;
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

        /// <summary>
        /// Creates a fresh view model and rebinds on every call; the layer button stays disabled
        /// until something else enables it.
        /// </summary>
        public void Init()
        {
            ViewModel = new BookMarksToolViewModel();
            Layer_Btn.IsEnabled = false;
            BindingContext = ViewModel;
        }

        void ViewLayers_Tapped(object sender, EventArgs e)
        {
            // Raised with this control as sender and empty args, so handlers cannot tell which tap
            // triggered it.
            ViewLayerstapped?.Invoke(this, EventArgs.Empty);
        }
    }
}
