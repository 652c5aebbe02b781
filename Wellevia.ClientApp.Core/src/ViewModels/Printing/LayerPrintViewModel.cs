using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Services;

namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    /// <summary>
    /// List of layers that can be toggled on and off
    /// </summary>
    public class LayerPrintViewModel : MvxViewModel
    {
        private readonly IAnnotationService _annotationService;
        private string _instrumentVersionId;

        private bool _areAllLayersSelected;
        private MvxObservableCollection<PrintLayerItemModel> _layers;
        
        public LayerPrintViewModel(IAnnotationService annotationService)
        {
            _annotationService = annotationService;
            _layers = new MvxObservableCollection<PrintLayerItemModel>();
            ClickSelectAllLayersSection = new MvxCommand(OnClickSelectAllLayersSection);
        }
        
        /// <summary>
        /// False, not null, when the list is empty.
        /// </summary>
        public bool HasLayers => Items?.Any() ?? false;

        public IMvxCommand ClickSelectAllLayersSection { get; }

        public MvxObservableCollection<PrintLayerItemModel> Items => _layers;

        /// <summary>
        /// Ids in list order, which is the instrumentation type order and then the annotation Order
        /// set when the list is loaded.
        /// </summary>
        public IList<string> PrintIds => Items?.Where(x => x.IsSelected).Select(x => x.Id).ToList();

        public int TotalLayersSelected => PrintIds?.Count ?? 0;

        public int TotalLayers => Items?.Count ?? 0;

        /// <summary>
        /// When the parent checkbox is marked then all the children should be marked aswell
        /// When children are marked and unmarked the parent should go from checked to unckeked 
        /// </summary>
        public bool AreAllLayersSelected
        {
            get => _areAllLayersSelected;
            // The property is raised before the items are changed, so each item's own change
            // events follow the parent's.
            set
            {
                if (_areAllLayersSelected != value)
                {
                    _areAllLayersSelected = value;
                    RaisePropertyChanged();
                    // ToList takes a copy, so setting Selected cannot change the collection while
                    // it is being walked.
                    _layers.ToList().ForEach(x => x.IsSelected = value);
                }
            }
        }
        
        /// <summary>
        /// Representation of the selected layers in string format
        /// </summary>
        public string SelectedLayers => Items == null ?
            string.Empty : string.Join(", ", Items.Where(x => x.IsSelected).Select(x => x.Title).ToList());

        public async Task Setup(string instrumentVersionId)
        {
            _instrumentVersionId = instrumentVersionId;
            // Removing before adding keeps one subscription when Setup is called more than once.
            Items.CollectionChanged -= OnCollectionChanged;
            Items.CollectionChanged += OnCollectionChanged;
           await  GetLayerFromInstrumentVersionId();
        }

        public void Cleanup()
        {
            Items.CollectionChanged -= OnCollectionChanged;
            _instrumentVersionId = null;
        }

        /// <summary>
        /// Command that executes when the check all parent layer is clicked and set the rest of them to checked
        /// </summary>
        public void OnClickSelectAllLayersSection()
        {
            // Updates the backing field, the items, and then tells the view of the parent state.
            if (this._areAllLayersSelected)
            {
                this._areAllLayersSelected = false;
                _layers.ToList().ForEach(x => x.IsSelected = false);
            }
            else
            {
                this._areAllLayersSelected = true;
                _layers.ToList().ForEach(x => x.IsSelected = true);
            }
            RaisePropertyChanged(nameof(AreAllLayersSelected));
        }
        
        /// <summary>
        /// Hookup the layers events
        /// </summary>
        /// <param name="layers">The layers.</param>
        private void HookupLayersEvents(IEnumerable<PrintLayerItemModel> layers)
        {
            if (layers == null) return;

            // Walks Items, not the layers argument, which is only checked for null. The remove
            // before the add stops a handler being attached twice.
            foreach (var item in Items)
            {
                item.PropertyChanged -= OnPropertyChanged;
                item.PropertyChanged += OnPropertyChanged;
                item.ItemSelectedChanged -= LayerSelectedChange;
                item.ItemSelectedChanged += LayerSelectedChange;
            }

            Items.ToList().ForEach(x => x.IsSelected = false);
        }

        /// <summary>
        /// Fetch the layers with the instrument Id from memory or make a server trip to fetch it
        /// </summary>
        private async Task GetLayerFromInstrumentVersionId()
        {
            var instrumentAnnotation = await _annotationService.GetBy(_instrumentVersionId);
            // Layers keep the order the annotation stores them in, so layer order is the same on
            // every load.
            var layers = instrumentAnnotation?.Layers?.ToList() ?? new List<Wellevia.ClientApp.ScoreViewer.Shared.Models.LayerDto>();

            // Cleared after the fetch finishes, so the old layers stay visible while the request
            // is running.
            Items.Clear();

            var order = 0;
            foreach (var layer in layers)
            {
                Items.Add(new PrintLayerItemModel(new Platform.Contracts.Music.AnnotationModel
                {
                    Id = layer.Id,
                    Title = layer.Name,
                    LayerId = layer.Id,
                    LayerName = layer.Name,
                    InstrumentId = _instrumentVersionId,
                }, order++));
            }

            HookupLayersEvents(Items);

            // Every layer starts out unselected after a load.
            Items.ToList().ForEach(x => x.IsSelected = false);
        }
        /// <summary>
        /// Layer selected change.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event argument.</param>
        private void LayerSelectedChange(object sender, bool e)
        {
            // Reacts only when the sender is a layer item. It clears the parent checkbox whenever
            // any item is off, and for an empty list All returns true.
            if (sender is PrintLayerItemModel _)
            {
                _areAllLayersSelected = Items.All(x => x.IsSelected);
                RaisePropertyChanged(nameof(AreAllLayersSelected));
            }
        }
        
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PrintLayerItemModel.IsSelected))
                RaisePropertyChanged(() => SelectedLayers);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => HasLayers);
        }
    }
}
