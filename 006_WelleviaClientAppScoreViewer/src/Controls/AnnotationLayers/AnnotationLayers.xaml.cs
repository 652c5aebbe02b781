using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Threading;
using Wellevia.ClientApp.Core;
using Wellevia.ClientApp.Core.Conversion;
using Wellevia.ClientApp.Core.Model;
using Wellevia.ClientApp.Core.Tasks;
using Wellevia.ClientApp.ScoreViewer.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.DynamicSymbols;
using Wellevia.DynamicSymbols.Models.Scores;
using Wellevia.Platform.Contracts;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnnotationLayers : ContentView
    {
        public event EventHandler<AnnotationLayersUpdatedEventArgs> AnnotationLayersUpdated;
        public event EventHandler<EventArgs> OnCloseTapped;
        public event EventHandler<EventArgs> OnModifiedSuccess;
        public event EventHandler<EventArgs> OnAddLayerTapped;
        public event EventHandler<OnModifyLayerEventArgs> OnModifyLayerTapped;

        public AnnotationLayers()
        {
            InitializeComponent();
        }

        public AnnotationLayerViewModel ViewModel { get; private set; }

        public Thickness ControlGridMargin
        {
            set
            {
                ControlGrid.Margin = value;
            }
        }

        //Public entry point
        public void Init()
        {
            ViewModel = new AnnotationLayerViewModel();
            BindingContext = ViewModel;
        }

        /// <summary>
        /// Replaces the settings' tile priority function and controls, then adds a new canvas to
        /// the thumbnail grid at column 0, row 1.
        /// </summary>
        internal void Load(ControlSettings settings)
        {
            // Database reads run under the shared disk lock so they do not overlap other disk
            // syncs.
            settings.RequestNewTilePriorityFunc = async (query) =>
            {
                await SuperLock.SingleInstance.SyncDiskLock.WaitAsync(CancellationToken.None);
                try
                {
                    var score = WelleviaDatabase.Instance.GetScoreSetByScoreId(query.ScoreId);
                    var renderTask = WelleviaDatabase.Instance.GetRenderingTaskByScoreId(query.ScoreId);

                    // A null score here throws and falls to the catch, which yields the lowest
                    // priority.
                    var priority = query.GetPriority(score.Id, renderTask);

                    return priority;
                }
                catch (Exception ex) 
                {
                    DependencyResolver.Resolve<ILoggingService>()
                                      .Error(LogContext.App, nameof(AnnotationLayers), $"WelleviaDatabase error: {ex}");
                }
                finally
                {
                    // Released in finally so a failed lookup never leaves the disk lock held.
                    SuperLock.SingleInstance.SyncDiskLock.Release();
                }
                // Reached only after an exception, giving the tile the lowest possible priority.
                return int.MaxValue;
            };

            // Cleared first so repeated loads leave one canvas registered in the settings.
            settings.Controls.Clear();
            var canvasView = new SKCanvasView();
            canvasView.PaintSurface += OnCanvasViewPaintSurface;
            settings.Controls.Add(canvasView);

            // Each call adds another canvas to the grid, since existing grid children are not
            // removed.
            destinationScoreThumbnail.Children.Add(canvasView, 0, 1);
        }

        void Handle_AddLayerTapped(object sender, EventArgs e)
        {
            OnAddLayerTapped?.Invoke(this, e);
        }

        void ContentViewDown(object sender, EventArgs e)
        {
            //Prevents touch to pass through the control
        }

        void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {

        }

        /// <summary>
        /// The sender must be a MenuItem whose CommandParameter is an AnnotationLayer, or the cast
        /// throws.
        /// </summary>
        private async void EditLayer(object sender, EventArgs e)
        {
            string action = await Util.AlertView.DisplayActionList(this.Parent, "Modify Layer", "Change Content", null,  new string[] { "Name", "Band" });
            // Compared against the literal option labels, so renaming an option in the list must
            // be matched here; cancel matches neither.
            if (action == "Name")
            {
                OnModifyLayerTapped?.Invoke(sender, new OnModifyLayerEventArgs { Layer = (AnnotationLayer)((MenuItem)sender).CommandParameter, UserAction= AnnotationLayerUpdateAction.Name});
            }            
            else if (action == "Band")
            {
                OnModifyLayerTapped?.Invoke(sender, new OnModifyLayerEventArgs { Layer = (AnnotationLayer)((MenuItem)sender).CommandParameter, UserAction = AnnotationLayerUpdateAction.Band });
            }
        }

        private async void DeleteLayer(object sender, EventArgs e)
        {
            var menuItem = ((MenuItem)sender);
            AnnotationLayer toDelete = (AnnotationLayer)menuItem.CommandParameter;

            var result = await DependencyResolver.Resolve<IProgressDialog>().ShowUserConfirmation("Delete Layer", $"You are about to delete {toDelete.Name}. This cannot be undone.", "Delete", null);

            // Compared to true so a null or false result from the dialog skips the delete.
            if (result == true)
            {
                await DeleteThisLayer(toDelete);
                // Listeners are told only after the delete has been awaited.
                AnnotationLayersUpdated?.Invoke(this, new AnnotationLayersUpdatedEventArgs(AnnotationLayerUpdateAction.Delete));
            }
        }

        /// <summary>
        /// Only asks for confirmation; the result is discarded.
        /// </summary>
        private async void ShareLayer(object sender, EventArgs e)
        {
            var menuItem = ((MenuItem)sender);
            AnnotationLayer toShare = (AnnotationLayer)menuItem.CommandParameter;

            await DependencyResolver.Resolve<IProgressDialog>().ShowUserConfirmation("Share Layer", $"You are about to share {toShare.Name}.", "Share", null);
        }
    }
}
