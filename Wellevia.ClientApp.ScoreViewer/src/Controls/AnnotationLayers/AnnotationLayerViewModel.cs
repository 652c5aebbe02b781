/*
 * Backs the annotation layer list by wrapping the layer manager's layers in AnnotationLayer items,
 * newest update first, and keeping one of them in _activeLayer. Commands from the view select,
 * toggle, delete or ask to modify a layer by its string id. Making a layer active hides all the
 * others. Setting an active layer, toggling and deleting raise AnnotationLayersUpdated with null
 * arguments. The list is rebuilt when the bookmark manager reports a bookmark layer change or
 * OnLayerUpdated is called, and leaving navigation mode hides the context menu.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using KdaViewer;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers {
    public class AnnotationLayerViewModel : BaseViewModel {
        private readonly IBookmarkManager _bookmarkManager;
        private readonly ILayerManager _layerManager;
        private readonly IKdaViewState _viewState;
        private readonly MvxObservableCollection<AnnotationLayer> _listOfAnnotationLayers;

        /// <summary>
        /// The one layer in editing focus, or null until a layer is set up; the commands compare it
        /// by reference with list items.
        /// </summary>
        private AnnotationLayer _activeLayer = null;
        private bool _canExecute;

        private bool _contextMenuVisibility;
        private bool _disableInputs;
        private bool _showBookmarkFlags;
        private bool _showIcons = true;
        private EventHandler<AnnotationLayersUpdatedEventArgs> _annotationLayersUpdated;
        private EventHandler<OnModifyLayerEventArgs> _onModifyLayer;
        private readonly ICommand _deleteLayer;
        private ControlSettings _settings;

        public AnnotationLayerViewModel(IKdaViewState kdaViewState, ILayerManager layerManager, IBookmarkManager bookmarkManager) {
            _viewState = kdaViewState;
            _layerManager = layerManager;
            _bookmarkManager = bookmarkManager;
            _viewState.NavigationModeChanged += _viewState_NavigationModeChanged;

            // Any bookmark layer change reloads the whole list from the layer manager.
            _bookmarkManager.BookmarkLayerChanged += (s, e) => {
                LoadLayers();
            };

            _listOfAnnotationLayers = new MvxObservableCollection<AnnotationLayer>();

            ModifyLayer = new MvxCommand<object>(OnModifyLayerRequested);
            DeleteLayer = new MvxCommand<object>(OnDeleteLayer);
            ToggleLayerVisibility = new MvxCommand<object>(OnToggleLayerVisibility);

            // Makes the layer with the given id active with the temporary flag set, which hides
            // every other layer; a null id does nothing.
            SetBookmarkLayer = new MvxCommand<object>(p => {
                if (p == null) {
                    return;
                }

                SetupActiveLayer((string)p, true);
            });


            // If the active layer is only temporarily active, a tap clears both flags without
            // raising the update event; otherwise it is set up again as permanently active.
            // Example: after SetBookmarkLayer("b"), a first MakeLayerActive("b") switches b off,
            // and a second makes it permanently active.
            MakeLayerActive = new MvxCommand<object>(p => {
                var layerId = (string)p;

                // don't allow erasing an inactive annotation
                if (_activeLayer.LayerId != layerId) {
                    return;
                }

                var layer = _activeLayer;

                if (layer.IsTemporaryActive) {
                    layer.IsTemporaryActive = false;
                    layer.IsActive = false;

                    return;
                }

                SetupActiveLayer(layerId, false);
            });
            // Every permission is granted except the two open-file ones.
            Settings = new ControlSettings() {
                AllowAddLayer = true,
                AllowDeleteBookmark = true,
                AllowDeleteLayer = true,
                AllowDownloadScore = true,
                AllowEditLayer = true,
                AllowEditScore = true,
                AllowHideShowLayer = true,
                AllowModifyLayer = true,
                AllowOpenPeviousVersion = true,
                AllowPrint = true,
                AllowSaveScore = true,
                AllowScoreInformation = true,
                AllowScoreNavigation = true,
                AllowScoreSharing = true,
                AllowToggleZoom = true,
                AllowToggleBookmark = true,
                AllowUpdateLayer = true,
                AllowUpdateScore = true,
                AllowZoomOut = true ,
                AllowLinkLayerToScore = true,
                AllowEditFinalScore = true,
                AllowOpenFile = false,
                AllowOpenOriginalFile = false,
            };
        }

        public event EventHandler<AnnotationLayersUpdatedEventArgs> AnnotationLayersUpdated {
            add { _annotationLayersUpdated += value; }
            remove { _annotationLayersUpdated -= value; }
        }

        public event EventHandler<OnModifyLayerEventArgs> OnModifyLayer {
            add { _onModifyLayer += value; }
            remove { _onModifyLayer -= value; }
        }

        public bool ContextMenuVisibility { set { SetProperty(ref _contextMenuVisibility, value); } }


        public ICommand ToggleLayerVisibility { get; }
        public ICommand SetBookmarkLayer { get; }
        public bool ShowIcons { set => SetProperty(ref _showIcons, value); }

        public bool DisableInputs { set => SetProperty(ref _disableInputs, value); }

        public bool ShowBookmarkFlags { set => SetProperty(ref _showBookmarkFlags, value); }

        public ICommand MakeLayerActive { get; }
        public ICommand ModifyLayer { get; }
        public ICommand DeleteLayer { get; }

        public ObservableCollection<AnnotationLayer> ListOfAnnotationLayers => _listOfAnnotationLayers;
        /// <summary>
        /// Writes the same field the commands use, so it changes which layer they treat as active
        /// without touching any layer's flags.
        /// </summary>
        public AnnotationLayer ActiveLayer { set { SetProperty(ref _activeLayer, value); } }

        public bool CanExecute { set { SetProperty(ref _canExecute, value); } }

        public ControlSettings Settings { set => SetProperty(ref _settings, value); }

        /// <summary>
        /// Builds new AnnotationLayer wrappers each time; _activeLayer keeps its earlier wrapper,
        /// and no update event is raised here.
        /// </summary>
        public void LoadLayers() {
            _listOfAnnotationLayers.Clear();
            // Newest saved date first.
            var layers = _layerManager.Layers.OrderByDescending(x => x.UpdatedAt);
            foreach (var layer in layers) {
                _listOfAnnotationLayers.Add(new AnnotationLayer(layer));
            }
        }

        /// <summary>
        /// A layer was changed elsewhere: the list is loaded again.
        /// </summary>
        public void OnLayerUpdated(object sender) {
            LoadLayers();
        }

        /// <summary>
        /// The id is looked up among the listed layers, so the list must already hold it.
        /// </summary>
        public void SetupActiveLayer(string layerId, bool temporary) {
            var activeLayer = ListOfAnnotationLayers.FirstOrDefault(x => x.LayerId == layerId);

            ResetActiveLayer(activeLayer, temporary);
        }

        /// <summary>
        /// Only leaving navigation mode hides the context menu; entering it changes nothing here.
        /// </summary>
        private void _viewState_NavigationModeChanged(object sender, NavigationModeChangeEventArgs e) {
            if (!e.IsNavigationMode) {
                ContextMenuVisibility = false;
            }
        }

        /// <summary>
        /// The first block flips the active layer and also makes it permanently active; the
        /// reference check below stops a second flip, so any other layer is flipped there instead.
        /// Example: with A active and visible, toggling A hides A but keeps it active, and toggling
        /// a hidden B shows B while A stays active.
        /// </summary>
        private void OnToggleLayerVisibility(object p) {
            var layerId = (string)p;

            // When the toggled layer is the active one, its visibility is flipped here only.
            if (_activeLayer != null && _activeLayer.LayerId == layerId) {
                _activeLayer.IsTemporaryActive = false;
                _activeLayer.IsActive = true;
                _activeLayer.IsVisible = !_activeLayer.IsVisible;
            }

            var layer = _listOfAnnotationLayers.FirstOrDefault(x => x.LayerId == layerId);
            if (layer != _activeLayer)
            layer.IsVisible = !layer.IsVisible;

            _annotationLayersUpdated?.Invoke(this, null);
        }

        /// <summary>
        /// Afterwards only the given layer is visible, and it is active with the temporary flag as
        /// passed; every other listed layer is set inactive, hidden and not temporary. The layer
        /// must not be null.
        /// </summary>
        private void ResetActiveLayer(AnnotationLayer layer, bool temporary = false) {

            // Clears the old layer's flags even when it is no longer listed, as after LoadLayers.
            if (_activeLayer != layer) {
                if (_activeLayer != null) {
                    _activeLayer.IsTemporaryActive = false;
                    _activeLayer.IsActive = false;
                }
            }

            _activeLayer = layer;
            _activeLayer.IsVisible = true;
            _activeLayer.IsActive = true;
            _activeLayer.IsTemporaryActive = temporary;

            var nonSerializedLayers = _listOfAnnotationLayers.Where(x => x != _activeLayer);

            foreach (var l in nonSerializedLayers) {
                l.IsActive = false;
                l.IsVisible = false;
                l.IsTemporaryActive = false;
            }

            _annotationLayersUpdated?.Invoke(this, null);
        }

        /// <summary>
        /// The manager deletes the layer first. A replacement is then set up while the deleted item
        /// is still listed, so the deleted item is hidden and deactivated before it is removed.
        /// Example: with A active and B, C hidden, deleting B keeps A and deleting A makes B
        /// active. If no layers remain, none is set up. The update event is raised twice, once by
        /// ResetActiveLayer and once by anAction after removal.
        /// </summary>
        private void OnDeleteLayer(object x) {
            var anAction = new Action(() => {
                _annotationLayersUpdated?.Invoke(this, null);
                ContextMenuVisibility = false;
            });

            Xamarin.Forms.Device.BeginInvokeOnMainThread(
                () => {
                    var layerDelete = (string)x;
                    _layerManager.DeleteLayer(layerDelete);

                    // Another layer becomes active: a visible one, else the first left.
                    var remaining = ListOfAnnotationLayers.Where(l => l.LayerId != layerDelete).ToList();
                    var next = remaining.FirstOrDefault(l => l.IsVisible) ?? remaining.FirstOrDefault();
                    if (next != null)
                        ResetActiveLayer(next);

                    // If the id is not listed, FirstOrDefault gives null and nothing is removed.
                    _listOfAnnotationLayers.Remove(ListOfAnnotationLayers.FirstOrDefault(l => l.LayerId == layerDelete));
                    anAction();
                });
        }

        /// <summary>
        /// The event is raised only when the manager knows the id; it carries the listed
        /// AnnotationLayer, which is null if the list does not hold that id.
        /// </summary>
        private void OnModifyLayerRequested(object layerParam)
        {
            if (_layerManager is null || _bookmarkManager is null)
            {
                return;
            }

            var layerId = (string)layerParam;
            var layerInstance = _layerManager.Layers.FirstOrDefault(l => l.Id == layerId);
            var layer = _listOfAnnotationLayers.FirstOrDefault(l => l.LayerId == layerId);

            if (layerInstance == null) {
                return;
            }

            _onModifyLayer?.Invoke(this, new OnModifyLayerEventArgs {
                   Layer = layer
               });

        }
    }
}
