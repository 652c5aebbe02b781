using System;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.Controls;
using Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.DynamicSymbols;
using PCLCrypto;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddAnnotationLayer : ContentView
    {
        public event EventHandler<EventArgs> OnClose;
        public event EventHandler<EventArgs> OnLayerModified; 

        public AddAnnotationLayer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only; only the name is copied into the entry, and a null value throws.
        /// </summary>
        public AnnotationLayer Layer
        {
            set
            {
                NameEntry.Text = value.Name;
            }
        }

        /// <summary>
        /// Assumes the thumbnail grid already holds a SingleSynopticControl as its first child,
        /// otherwise the cast or index fails.
        /// </summary>
        public ControlSettings Settings
        {
            set
            {
                var gridChild1 = (SingleSynopticControl)destinationScoreThumbnail.Children[0];
                gridChild1.SetCanvas(value);
                // Font size scales with the settings' text scaling and bounding height relative to
                // the canvas row height.
                NameEntry.FontSize = DeviceExtensions.CalculateFontSize(value.TextScaling, value.BoundingRect.Height, canvasHeight.Height);
            }
        }

        void Handle_ClosedTapped(object sender, EventArgs e)
        {
            OnClose?.Invoke(this, e);
        }
    }
}
