using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using KdaViewer;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.rtf;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers {
    /// <summary>
    /// View model for the annotation layer list: keeps at most one active layer and hides every
    /// other layer whenever the active one changes.
    /// </summary>
    public class AnnotationLayerViewModel : BaseViewModel {
        private readonly IBookmarkManager _bookmarkManager;
        private readonly ILayerManager _layerManager;
        private readonly IKdaViewState _viewState;
        private readonly MvxObservableCollection<AnnotationLayer> _listOfAnnotationLayers;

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

            // Any change to the bookmark layers rebuilds the whole list, so the order set in
            // LoadLayers is restored each time.
            _bookmarkManager.BookMarkLayers.CollectionChanged += (s, e) => {
                LoadLayers();
            };

            _listOfAnnotationLayers = new MvxObservableCollection<AnnotationLayer>();

            ModifyLayer = new MvxCommand<object>(OnModifyLayerRequested);
            DeleteLayer = new MvxCommand<object>(OnDeleteLayer);
            ToggleLayerVisibility = new MvxCommand<object>(OnToggleLayerVisibility);

            // A null parameter only clears erase mode on every layer and leaves the active layer
            // unchanged.
            SetBookmarkLayer = new MvxCommand<object>(p => {
                if (p == null) {
                    LayerHelper.ResetEraseMode(_viewState.Layers);
                    return;
                }

                SetupActiveLayer((string)p, true);
            });


            // The parameter must be a layer id string; a non-null _activeLayer is assumed here.
            MakeLayerActive = new MvxCommand<object>(p => {
                var layerId = (string)p;

                // don't allow erasing an inactive annotation
                if (_activeLayer.Id != layerId) {
                    InformationContainerViewModel.ShowInformation(I18N.AnnotationLayers.INACTIVE_ERASE_MESSAGE);

                    return;
                }

                var layer = _activeLayer;

                // A second tap on a temporarily active layer deactivates it instead of making it
                // permanently active.
                if (layer.IsTemporaryActive) {
                    layer.IsTemporaryActive = false;
                    layer.IsActive = false;

                    return;
                }

                SetupActiveLayer(layerId, false);
            });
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

        /// <summary>
        /// Subscriptions go through WeakEventHandlerManager, so subscribers are not kept alive only
        /// by this view model.
        /// </summary>
        public event EventHandler<AnnotationLayersUpdatedEventArgs> AnnotationLayersUpdated {
            add { WeakEventHandlerManager.AddEventHandler(ref _annotationLayersUpdated, value); }
            remove { WeakEventHandlerManager.RemoveEventHandler(ref _annotationLayersUpdated, value); }
        }

        public event EventHandler<OnModifyLayerEventArgs> OnModifyLayer {
            add { WeakEventHandlerManager.AddEventHandler(ref _onModifyLayer, value); }
            remove { WeakEventHandlerManager.RemoveEventHandler(ref _onModifyLayer, value); }
        }

        public bool ContextMenuVisibility { set { Set(ref _contextMenuVisibility, value); } }


        public ICommand ToggleLayerVisibility { get; }
        public ICommand SetBookmarkLayer { get; }
        public bool ShowIcons { set => Set(ref _showIcons, value); }

        public bool DisableInputs { set => Set(ref _disableInputs, value); }

        public bool ShowBookmarkFlags { set => Set(ref _showBookmarkFlags, value); }

        public ICommand MakeLayerActive { get; }
        public ICommand ModifyLayer { get; }
        public ICommand DeleteLayer { get; }

        public ObservableCollection<AnnotationLayer> ListOfAnnotationLayers => _listOfAnnotationLayers;
        public AnnotationLayer ActiveLayer { set { Set(ref _activeLayer, value); } }

        public bool CanExecute { set { Set(ref _canExecute, value); } }

        public ControlSettings Settings { set => Set(ref _settings, value); }

        public void LoadLayers() {
            _listOfAnnotationLayers.Clear();
            // The second OrderByDescending replaces the date ordering as the primary key, so the
            // date only breaks ties left by favorite and calculated. The result: favorites first,
            // then non-calculated layers (key 1 sorts above 0), then newest saved date.
            var layers = _viewState.Layers.OrderByDescending(x => _bookmarkManager.GetLayerDateSaved(x.Id)).OrderByDescending(x => _layerManager.IsFavorite(x.Id)).ThenByDescending(x => x.Calculated ? 0 : 1);
            foreach (var layer in layers) {
                _listOfAnnotationLayers.Add(layer);
            }
        }

        public void SetupActiveLayer(string layerId, bool temporary) {
            // If no layer matches, null reaches ResetActiveLayer, which dereferences it.
            var activeLayer = ListOfAnnotationLayers.FirstOrDefault(x => x.Id == layerId);

            ResetActiveLayer(activeLayer, temporary);
        }

        private void _viewState_NavigationModeChanged(object sender, NavigationModeChangeEventArgs e) {
            if (e.NewMode == KdaNavigationMode.Scroll) {
                ContextMenuVisibility = false;
            }
        }

        private void OnToggleLayerVisibility(object p) {
            var layerId = (string)p;

            // When the toggled layer is the active one, its visibility is flipped here and flipped
            // again below, because the same instance is also found in the list.
            if (_activeLayer != null && _activeLayer.Id == layerId) {
                _activeLayer.IsTemporaryActive = false;
                _activeLayer.IsActive = true;
                _activeLayer.IsVisible = !_activeLayer.IsVisible;
            }

            var layer = _listOfAnnotationLayers.FirstOrDefault(x => x.Id == layerId);
            // Throws if the id is not in the list.
            layer.IsVisible = !layer.IsVisible;

            // Reapplying the active layer forces it visible and hides all the others, which
            // overrides the toggle on any other layer.
            ResetActiveLayer(_activeLayer);

            _annotationLayersUpdated?.Invoke(this, null);
        }

        private void ResetActiveLayer(AnnotationLayer layer, bool temporary = false) {

            // The previous layer is cleared only when it differs from the new one; the loop below
            // would also clear it.
            if (_activeLayer != layer) {
                if (_activeLayer != null) {
                    _activeLayer.IsTemporaryActive = false;
                    _activeLayer.IsActive = false;
                }
            }

            _activeLayer = layer;
            // layer must not be null: selecting a layer always makes it visible and active.
            _activeLayer.IsVisible = true;
            _activeLayer.IsActive = true;
            _activeLayer.IsTemporaryActive = temporary;

            // Every layer except the active one is deactivated and hidden, so only one layer is
            // shown at a time.
            var nonSerializedLayers = _listOfAnnotationLayers.Where(x => x != _activeLayer);

            foreach (var l in nonSerializedLayers) {
                l.IsActive = false;
                l.IsVisible = false;
                l.IsTemporaryActive = false;
            }

            // disable erase mode for all non-selected layers
            if (!temporary) {
                LayerHelper.ResetEraseMode(_viewState.Layers.Where(l => l.Id != _activeLayer.Id));
            }

            _annotationLayersUpdated?.Invoke(this, null);
        }

        private void OnDeleteLayer(object x) {
            var anAction = new Action(() => {
                _annotationLayersUpdated?.Invoke(this, null);
                ContextMenuVisibility = false;
            });

            BaseViewModel.ShowPipMessage("Update local layer file",
                () => {
                    var layerDelete = (string)x;
                    var itemInstance = _layerManager.GetGroupedItems().FirstOrDefault(p => p.HasAnnotationLayer(layerDelete));
                    var instance = itemInstance?.GetAnnotationLayerInstance(layerDelete);
                    instance?.DeleteAnnotationLayer(layerDelete);

                    // The deleted layer may still be visible here and become active just before it
                    // is removed from the list.
                    ResetActiveLayer(ListOfAnnotationLayers.FirstOrDefault(l => l.IsVisible));

                    _listOfAnnotationLayers.Remove(ListOfAnnotationLayers.FirstOrDefault(l => l.Id == layerDelete));
                    anAction();
                });
        }

        private void OnModifyLayerRequested(object layerParam)
        {
            if (_layerManager is null || _bookmarkManager is null)
            {
                return;
            }

            var layerId = (string)layerParam;
            var itemInstance = _layerManager.GetGroupedItems().FirstOrDefault(p => p.HasAnnotationLayer(layerId));
            var instance = itemInstance?.GetAnnotationLayerInstance(layerId);
            var layerInstance = instance?.GetAnnotationLayer(layerId);
            var layer = _viewState.Layers.FirstOrDefault(l => l.Id == layerId);

            // Unknown ids are ignored silently, with no event raised.
            if (layerInstance == null) {
                return;
            }

            _onModifyLayer?.Invoke(this, new OnModifyLayerEventArgs {
                   Instrument = _bookmarkManager.BookmarkDatasource.Instrument.KdaStoreItem as DocumentAnnotation,
                   LayerInstance = layerInstance,
                   Layer = layer
               });

        }

        /// <summary>
        /// Selecting the same feedback again toggles it off and returns to Scroll mode; selecting a
        /// different one keeps Overlay.
        /// </summary>
        private void SetControlModeOverlay(object p) {
            _viewState.NavigationMode = KdaNavigationMode.Overlay;
            if (SpenBehavior.SelectedFeedback != (SpenFeedbackBase)p) {
                SpenBehavior.SelectedFeedback = (SpenFeedbackBase)p;

                _viewState.NavigationMode = KdaNavigationMode.Overlay;
                return;
            }
            SpenBehavior.SelectedFeedback = null;
            _viewState.NavigationMode = KdaNavigationMode.Scroll;
        }

        private void SetMoveConnectedObjects(object p) {
            _viewState.MoveConnectedStrokes = !_viewState.MoveConnectedStrokes;
        }

        /// <summary>
        /// Same toggle as the overlay mode, but deselecting switches to SelectText instead of
        /// Scroll.
        /// </summary>
        private void SetSelectTextMode(object p) {
            _viewState.NavigationMode = KdaNavigationMode.Overlay;
            if (SpenBehavior.SelectedFeedback != (SpenFeedbackBase)p) {
                SpenBehavior.SelectedFeedback = (SpenFeedbackBase)p;

                _viewState.NavigationMode = KdaNavigationMode.Overlay;
                return;
            }
            SpenBehavior.SelectedFeedback = null;
            _viewState.NavigationMode = KdaNavigationMode.SelectText;
        }

    }
}
