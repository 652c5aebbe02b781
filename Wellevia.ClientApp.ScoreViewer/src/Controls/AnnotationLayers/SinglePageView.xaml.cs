using System;
using System.Runtime.CompilerServices;
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.DynamicSymbols;
using Wellevia.Platform.Contracts;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SinglePageView : ContentView, IRenderingSurfaceProvider
    {
        public event EventHandler<SKPaintGLSurfaceEventArgs> OnPaintRequested;
        public event EventHandler<SKSize> OnSurfaceSizeChanged;

        public SinglePageView()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // The canvas size requests change only when the new size differs from its current one.
            if (Math.Abs(width - canvasView.Width) > double.Epsilon || Math.Abs(height - canvasView.Height) > double.Epsilon)
            {
                canvasView.WidthRequest = width;
                canvasView.HeightRequest = height;
            }
            // Size logging and the size event run on every allocation, even when unchanged.
            Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor(nameof(SinglePageView)).Debug($"control size = {width} x {height}");
            // Floats are passed on because SkiaSharp sizes are single precision.
            OnSurfaceSizeChanged?.Invoke(this, new SKSize((float)width, (float)height));
            // The base call comes last, after the canvas request and listeners have seen the new
            // size.
            base.OnSizeAllocated(width, height);
        }

        public bool HasRenderLoop { get => canvasView.HasRenderLoop; set => canvasView.HasRenderLoop = value; } //HasRenderLoop must be set to true if all UI updates must be render on this control

        public void RequestRendering() //Request the UI thread to update this element
        {
            canvasView.InvalidateSurface();
        }

        public SKSize CanvasSize => canvasView.CanvasSize;

        private SKGLView canvasView;

        /// <summary>
        /// Builds the page surface the markup would hold: one GL canvas filling the view, whose
        /// paint requests are handed to the listeners.
        /// </summary>
        private void InitializeComponent()
        {
            canvasView = new SKGLView { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill };
            canvasView.PaintSurface += (sender, e) => OnPaintRequested?.Invoke(this, e);
            Content = canvasView;
        }
    }
}
