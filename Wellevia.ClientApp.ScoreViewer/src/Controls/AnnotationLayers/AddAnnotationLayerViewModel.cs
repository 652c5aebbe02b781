/*
 * Backs a dialog that either creates a new annotation layer or renames an existing one through the
 * layer manager. Setting Layer chooses rename over create and switches the button label. Typing a
 * Name updates CanCreateLayer and the button colour, then refreshes the command's can-execute
 * state, so the command is enabled only while the name is not blank. When it succeeds, the command
 * stores the manager's copy of the layer in SelectedLayer and then raises OnModifiedSuccess. Any
 * exception is caught and dropped, so a failed run raises no event.
 */
using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using System;
using System.Linq;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Wellevia.ClientApp.Core.Resources;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers
{
    /// <summary>
    /// Dialog model that creates a layer, or renames the one in Layer when it is set.
    /// </summary>
    public class AddAnnotationLayerViewModel : BaseViewModel
    {
        private readonly ILayerManager _layerManager;
        private AnnotationLayer _layer;
        private string _headingLabel;
        private string _buttonLabel;
        private bool _canCreateLayer;
        private string _name;
        private EventHandler<EventArgs> _onModifiedSuccess;
        private readonly ICommand _addOrUpdateLayer;
        private  Color _createLayerBtnColor;
        private  ControlSettings _settings;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AddAnnotationLayerViewModel(ILayerManager layerManager)
        {
            _layerManager = layerManager;
            // The can-execute check reads the field, which starts false, so the command stays
            // disabled until a non-blank Name arrives and ChangeCanExecute runs.
            _addOrUpdateLayer = new Command(OnAddOrUpdateLayer, _ => _canCreateLayer);
        }
        public event EventHandler<EventArgs> OnModifiedSuccess
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add => _onModifiedSuccess += value;
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove => _onModifiedSuccess -= value;
        }
        public event EventHandler<EventArgs> Closed;

        public void Close() => Closed?.Invoke(this, EventArgs.Empty);

        public ICommand AddOrUpdateLayer { [MethodImpl(MethodImplOptions.NoInlining)] get => _addOrUpdateLayer; }
        /// <summary>
        /// ButtonLabel changes only when Layer is assigned, so it stays null until Layer is set at
        /// least once, even to null.
        /// </summary>
        public AnnotationLayer Layer { get => _layer; set { _layer = value; ButtonLabel = value == null ? AppResource.CreateNewLayer : AppResource.EditLayer; } }
        /// <summary>
        /// Plain field, so unlike ButtonLabel its changes are not announced to bindings.
        /// </summary>
        public string HeadingLabel { get => _headingLabel; set => _headingLabel = value; }
        public string ButtonLabel { get => _buttonLabel; set => SetProperty(ref _buttonLabel, value); }
        public bool CanCreateLayer { get => _canCreateLayer; set => SetProperty(ref _canCreateLayer, value); }
        public string Name { get => _name; set { _name = value; ToggleCreateBtnAvailability(value); } }
        public Color CreateLayerBtnColor { get => _createLayerBtnColor; set => SetProperty(ref _createLayerBtnColor, value); }
        public ControlSettings Settings { get => _settings; set => _settings = value; }

        /// <summary>
        /// The layer added or renamed last, and the settings of the layer being edited.
        /// </summary>
        public Layer SelectedLayer { get; private set; }

        public LayerSettings LayerSettings { get; } = new LayerSettings();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToggleCreateBtnAvailability(string value)
        {
            // A layer needs a name: the button is available, and coloured, only while one is typed.
            CanCreateLayer = !string.IsNullOrWhiteSpace(value);
            CreateLayerBtnColor = CanCreateLayer ? Color.Default : Color.Gray;
            ((Command)_addOrUpdateLayer).ChangeCanExecute();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void OnAddOrUpdateLayer(object p)
        {
            try
            {
                string layerId = null;
                // A non-null Layer selects rename over create.
                if (_layer != null)
                {
                    // First throws when no manager layer has this LayerId, and the catch below
                    // drops that, so nothing is selected or raised.
                    _layerManager.Layers.First(l => l.Id == _layer.LayerId).Name = _name;
                    layerId = _layer.LayerId;
                }
                else
                {
                    var layer = new Layer(_name);
                    _layerManager.AddLayer(layer);
                    // Read after AddLayer, because the name-only Layer constructor leaves Id null.
                    layerId = layer.Id;
                }
                // Both paths look the layer up again, so SelectedLayer is a Layer from the
                // manager's list rather than the AnnotationLayer row.
                SelectedLayer = _layerManager.Layers.First(l => l.Id == layerId);
                // Raised only after SelectedLayer is set, so handlers can read the result.
                _onModifiedSuccess?.Invoke(this, EventArgs.Empty);
            }
            catch
            {
            }
        }
    }
}
