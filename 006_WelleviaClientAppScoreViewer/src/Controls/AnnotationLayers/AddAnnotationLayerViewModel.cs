using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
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
        public AddAnnotationLayerViewModel()
        {
            _addOrUpdateLayer = new Command(OnAddOrUpdateLayer);
        }
        public event EventHandler<EventArgs> OnModifiedSuccess
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add => _onModifiedSuccess += value;
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove => _onModifiedSuccess -= value;
        }
        public ICommand AddOrUpdateLayer { [MethodImpl(MethodImplOptions.NoInlining)] get => _addOrUpdateLayer; }
        public AnnotationLayer Layer { set => _layer = value; }
        public string HeadingLabel { set => _headingLabel = value; }
        public string ButtonLabel { set => _buttonLabel = value; }
        public bool CanCreateLayer { set => _canCreateLayer = value; }
        public string Name { set => _name = value; }
        public Color CreateLayerBtnColor { set => _createLayerBtnColor = value; }
        public ControlSettings Settings { set => _settings = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToggleCreateBtnAvailability(string value) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void OnAddOrUpdateLayer(object p)
        {
            try
            {
                string layerId = null;
                // A non-null Layer selects rename over create.
                if (_layer != null)
                {
                    await _layerManager.UpdateAnnotationLayer(_name);
                    layerId = _layer.LayerId;
                }
                else
                {
                    var layer = await _layerManager.CreateAnnotationLayer(_name);
                    layerId = layer.Id;
                }
            }
            catch
            {
            }
        }
    }
}
