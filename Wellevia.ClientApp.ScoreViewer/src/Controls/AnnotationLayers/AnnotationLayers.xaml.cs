/*
 * A layer panel that lists the annotation layers of an AnnotationLayerViewModel, which Init
 * creates along with the bookmark manager kept for sharing. Tapping a row records its id in
 * JustOpenedLayerGuid and makes it the bookmark layer. The Edit, Delete and Share context actions
 * on each row carry that row's AnnotationLayer as their CommandParameter, while Show/Hide passes
 * only the layer id to the view model. Adding and editing are only announced to the host through
 * OnAddLayerTapped and OnModifyLayerTapped, whereas deletion runs here and is then reported
 * through AnnotationLayersUpdated. SetPresenter reloads the list each time the panel is shown.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.DynamicSymbols;
using Wellevia.Platform.Contracts;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnnotationLayers : ContentView
    {
        /// <summary>
        /// Raised after a confirmed deletion and carries the deleted layer's id and name.
        /// </summary>
        public event EventHandler<AnnotationLayersUpdatedEventArgs> AnnotationLayersUpdated;
        public event EventHandler<EventArgs> OnCloseTapped;
        public event EventHandler<EventArgs> OnModifiedSuccess;
        public event EventHandler<EventArgs> OnAddLayerTapped;
        /// <summary>
        /// Raised with the clicked MenuItem as sender, not with this control.
        /// </summary>
        public event EventHandler<OnModifyLayerEventArgs> OnModifyLayerTapped;

        public AnnotationLayers()
        {
            InitializeComponent();
        }

        public AnnotationLayerViewModel ViewModel { get; private set; }

        /// <summary>
        /// The layer last opened from the list, Guid.Empty when none (or when its id is no Guid).
        /// </summary>
        public Guid JustOpenedLayerGuid { get; set; }

        /// <summary>
        /// Default while the list is shown, and Delete after a confirmed deletion.
        /// </summary>
        public AnnotationLayerMode AnnotationLayerMode { get; private set; }

        /// <summary>
        /// The list of layers, shown in the panel.
        /// </summary>
        public ListView LayersListView { get; private set; }

        /// <summary>
        /// Shows the layer list, loaded afresh, for the given page.
        /// </summary>
        public void SetPresenter(int pageNumber, BookmarkState bookmarkState)
        {
            AnnotationLayerMode = AnnotationLayerMode.Default;
            // Skips loading while Init has not run yet.
            ViewModel?.LoadLayers();
            IsVisible = true;
        }

        public void UnsetPresenter()
        {
            IsVisible = false;
        }

        public Thickness ControlGridMargin
        {
            set
            {
                ControlGrid.Margin = value;
            }
        }

        //Public entry point
        public void Init(IKdaViewState kdaViewState, IBookmarkManager bookmarkManager)
        {
            ViewModel = new AnnotationLayerViewModel(kdaViewState, bookmarkManager, bookmarkManager);
            // Kept for ShareLayer, which returns early while this is null.
            _bookmarkManager = bookmarkManager;
            BindingContext = ViewModel;
        }

        /// <summary>
        /// Replaces the settings' controls, then adds a new canvas to the thumbnail grid at column
        /// 0, row 1.
        /// </summary>
        internal void Load(ControlSettings settings)
        {
            // Afterwards the settings hold only the new canvas, while the thumbnail grid gains one
            // more child on each call.
            settings.Controls.Clear();
            var canvasView = new SKCanvasView();
            canvasView.PaintSurface += OnCanvasViewPaintSurface;
            settings.Controls.Add(canvasView);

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

        private async void EditLayer(object sender, EventArgs e)
        {
            // The action sheet returns the text of the tapped button. The cancel text or a
            // dismissal matches neither branch, so nothing is raised.
            string action = await Application.Current.MainPage.DisplayActionSheet("Modify Layer", "Change Content", null,  new string[] { "Name", "Band" });
            if (action == "Name")
            {
                // The row's AnnotationLayer arrives as the menu item's CommandParameter, which is
                // bound to the whole item.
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

            // DisplayAlert yields true only for the Delete button.
            var result = await Application.Current.MainPage.DisplayAlert("Delete Layer", $"You are about to delete {toDelete.Name}. This cannot be undone.", "Delete", "Cancel");

            if (result == true)
            {
                // DeleteThisLayer returns an already completed task, so the mode change and the
                // event follow right after the command is executed.
                await DeleteThisLayer(toDelete);
                AnnotationLayerMode = AnnotationLayerMode.Delete;
                // The id and name come from the captured layer object, so they are still at hand
                // after the delete.
                AnnotationLayersUpdated?.Invoke(this, new AnnotationLayersUpdatedEventArgs(AnnotationLayerUpdateAction.Delete) { UpdatedLayer = new Shared.Models.LayerDto { Id = toDelete.LayerId, Name = toDelete.Name } });
            }
        }

        /// <summary>
        /// Asks for confirmation; once confirmed, the layer's annotation is shared as the
        /// library shares an annotation.
        /// </summary>
        private async void ShareLayer(object sender, EventArgs e)
        {
            var menuItem = ((MenuItem)sender);
            AnnotationLayer toShare = (AnnotationLayer)menuItem.CommandParameter;

            var share = await Application.Current.MainPage.DisplayAlert("Share Layer", $"You are about to share {toShare.Name}.", "Share", "Cancel");
            // Stops when the user cancels or when Init has not supplied a bookmark manager.
            if (!share || _bookmarkManager == null)
                return;
            var annotation = await _bookmarkManager.InitAnnotationsAndStore(toShare.LayerId);
            // IoCConstruct builds a new ShareCommand for each share. The model's InstrumentId is
            // taken from the stored annotation's ResourceRef, and ResourceType is
            // LinkType.Instrument as an int.
            await ((Core.Services.Commands.ShareCommand)MvvmCross.Mvx.IoCProvider.IoCConstruct(typeof(Core.Services.Commands.ShareCommand))).Share(new Wellevia.Platform.Contracts.Music.AnnotationModel
            {
                Id = annotation.Id, Title = _bookmarkManager.Title, LayerId = toShare.LayerId, LayerName = toShare.Name, InstrumentId = annotation.ResourceRef, ResourceType = (int)Wellevia.Shared.LinkType.Instrument
            }, null);
        }

        /// <summary>
        /// Deletes the layer through the view model's delete command (layer manager and list).
        /// </summary>
        private Task DeleteThisLayer(AnnotationLayer layer)
        {
            // Execute receives the layer id, not the layer.
            ViewModel.DeleteLayer.Execute(layer.LayerId);
            return Task.CompletedTask;
        }

        private IBookmarkManager _bookmarkManager;
        private Grid ControlGrid;
        private Grid destinationScoreThumbnail;

        /// <summary>
        /// Builds the layer panel the markup would hold: a header with the add and close buttons,
        /// the thumbnail grid, and the list of layers whose context actions edit, delete or share
        /// a layer; tapping a layer makes it the active one.
        /// </summary>
        private void InitializeComponent()
        {
            var addButton = new Button { Text = "+" };
            addButton.Clicked += Handle_AddLayerTapped;
            var closeButton = new Button { Text = "Close" };
            closeButton.Clicked += (sender, e) => OnCloseTapped?.Invoke(this, e);
            var header = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { addButton, closeButton } };

            destinationScoreThumbnail = new Grid { RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Star } } };

            var list = new ListView
            {
                ItemTemplate = new DataTemplate(() =>
                {
                    var cell = new TextCell();
                    cell.SetBinding(TextCell.TextProperty, nameof(AnnotationLayer.Name));
                    cell.SetBinding(TextCell.DetailProperty, nameof(AnnotationLayer.Description));
                    foreach (var (text, handler) in new (string, EventHandler)[] { ("Edit", EditLayer), ("Delete", DeleteLayer), ("Share", ShareLayer) })
                    {
                        var item = new MenuItem { Text = text };
                        item.SetBinding(MenuItem.CommandParameterProperty, ".");
                        item.Clicked += handler;
                        cell.ContextActions.Add(item);
                    }
                    var showOrHide = new MenuItem { Text = "Show/Hide" };
                    showOrHide.SetBinding(MenuItem.CommandParameterProperty, nameof(AnnotationLayer.LayerId));
                    showOrHide.Clicked += (sender, e) => ViewModel?.ToggleLayerVisibility.Execute(((MenuItem)sender).CommandParameter);
                    cell.ContextActions.Add(showOrHide);
                    return cell;
                })
            };
            LayersListView = list;
            list.SetBinding(ListView.ItemsSourceProperty, nameof(AnnotationLayerViewModel.ListOfAnnotationLayers));
            list.ItemTapped += (sender, e) =>
            {
                var layerId = ((AnnotationLayer)e.Item).LayerId;
                JustOpenedLayerGuid = Guid.TryParse(layerId, out var guid) ? guid : Guid.Empty;
                ViewModel?.SetBookmarkLayer.Execute(layerId);
            };

            ControlGrid = new Grid { RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Star } } };
            ControlGrid.Children.Add(header, 0, 0);
            ControlGrid.Children.Add(destinationScoreThumbnail, 0, 1);
            ControlGrid.Children.Add(list, 0, 2);
            Content = ControlGrid;
        }
    }
}
