using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.BindingContext;
using MvvmCross.WeakSubscription;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;

namespace Wellevia.ClientApp.Mac.TableSources {
    public abstract class BaseCollectionViewDataSource<TModel, TView> : NSObject, INSCollectionViewDataSource
        where TView : BaseCollectionView {
        protected readonly Action _onDataReloaded;
        private IDisposable _subscription;
        private IEnumerable _itemsSource;

        private ConcurrentDictionary<TModel, TView> _modelViewPairs =
            new ConcurrentDictionary<TModel, TView>();

        private bool _reloadOnAllItemsSourceSets;
        private bool _useAnimations;
        private IMvxBindingContext _bindingContext;
        private int _lastLoadedItemsCount;
        private readonly NSCollectionView _collectionView;
        private readonly string _itemIdentifier;

        /// <summary>
        /// Fills the cell view for the model; the base records the pair (so a change of the model
        /// sets the view up again) and hands the model to the view's bindings.
        /// </summary>
        public virtual void SetupView(TModel model, TView view) {
            _modelViewPairs[model] = view;
            view.DataContext = model;
        }

        public bool ReloadOnAllItemsSourceSets {
            set { _reloadOnAllItemsSourceSets = value; }
        }

        public bool UseAnimations {
            set { _useAnimations = value; }
        }

        public IMvxBindingContext BindingContext {
            set { _bindingContext = value; }
        }
        protected int LastLoadedItemsCount {
            set { _lastLoadedItemsCount = value; }
        }

        /// <summary>The items shown, in order.</summary>
        public IList<TModel> Items {
            get { return _itemsSource?.OfType<TModel>().ToList() ?? new List<TModel>(); }
        }

        protected NSCollectionView CollectionView {
            get { return _collectionView; }
        }

        private object _selectedItem;

        /// <summary>
        /// The item chosen; choosing another runs SelectionChangedCommand with it.
        /// </summary>
        public object SelectedItem {
            get { return _selectedItem; }
            set {
                if (Equals(_selectedItem, value)) {
                    return;
                }

                _selectedItem = value;
                SelectionChangedCommand?.Execute(value);
            }
        }

        public System.Windows.Input.ICommand SelectionChangedCommand { get; set; }

        /// <summary>
        /// Ignores a set to the same reference. Any other value must hold at least as many items as
        /// the last loaded count, so a shrinking source throws; null counts as zero items and
        /// passes only while that count is zero. A collection that reports its changes is followed.
        /// </summary>
        [MvxSetToNullAfterBinding]
        public IEnumerable ItemsSource {
            get { return _itemsSource; }
            set {
                if (value == _itemsSource) {
                    return;
                }

                // Enumerates the whole sequence once just to count it, so a lazy source is walked
                // here and again by the view.
                var itemsCount = value?.Cast<object>().Count() ?? 0;

                if (itemsCount >= _lastLoadedItemsCount) {
                    _itemsSource = value;
                    _subscription?.Dispose();
                    _subscription = (value as INotifyCollectionChanged)?.WeakSubscribe(CollectionChangedOnCollectionChanged);
                    ReloadTableData();

                    return;
                }

                throw new ArgumentException($"ItemsSource count is {itemsCount}");
            }
        }

        /// <summary>
        /// The source passed here, as any later one set through ItemsSource, gets a change
        /// subscription.
        /// </summary>
        protected BaseCollectionViewDataSource(NSCollectionView collectionView, Action onDataReloaded = null,
            IEnumerable dataSource = null) {
            _collectionView = collectionView;
            if (dataSource != null) {
                ItemsSource = dataSource;
            }

            _onDataReloaded = onDataReloaded;

            // The subscription the ItemsSource setter made is replaced by the one below.
            _subscription?.Dispose();
            _subscription = null;

            // The weak subscription lets the collection be collected without this data source
            // unhooking first.
            if (dataSource is INotifyCollectionChanged newChangedCollection) {
                _subscription =
                    newChangedCollection.WeakSubscribe(CollectionChangedOnCollectionChanged);
            }
        }

        /// <summary>
        /// Items are made from the collection view's registered item of this identifier.
        /// </summary>
        protected BaseCollectionViewDataSource(NSCollectionView collectionView, string itemIdentifier)
            : this(collectionView) {
            _itemIdentifier = itemIdentifier;
        }

        public virtual nint GetNumberofItems(NSCollectionView collectionView, nint section) {
            return _itemsSource?.Cast<object>().Count() ?? 0;
        }

        /// <summary>
        /// The item for the index path, its view set up for the model at that index.
        /// </summary>
        public virtual NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath) {
            var item = collectionView.MakeItem(_itemIdentifier ?? typeof(TView).Name, indexPath);
            var model = _itemsSource.Cast<object>().ElementAt((int)indexPath.Item);
            if (item?.View is TView view && model is TModel typedModel) {
                SetupView(typedModel, view);
            }

            return item;
        }

        /// <summary>
        /// A change of the items shows them afresh.
        /// </summary>
        protected virtual void CollectionChangedOnCollectionChanged(object sender,
            NotifyCollectionChangedEventArgs args) {
            ReloadTableData();
        }

        /// <summary>
        /// A strong handler: the model keeps this data source alive until it is unsubscribed, and
        /// nothing here removes it.
        /// </summary>
        protected void SubscribeToModelChange(INotifyPropertyChanged model) {
            model.PropertyChanged += Model_PropertyChanged;
        }

        /// <summary>
        /// Property changes may come from any thread, so the view update is posted to the main
        /// thread. Models without a recorded view are skipped.
        /// </summary>
        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            NSApplication.SharedApplication.BeginInvokeOnMainThread(() => {
                if (_modelViewPairs.TryGetValue((TModel) sender, out var typedView)) {
                    TView viewToUpdate = typedView;

                    SetupView((TModel) sender, viewToUpdate);
                    viewToUpdate.SetNeedsDisplayInRect(viewToUpdate.Bounds);
                }
            });
        }

        /// <summary>
        /// The model-to-view map is replaced at once, so changes arriving before the reload finds
        /// no view and are dropped.
        /// </summary>
        protected virtual void ReloadTableData() {
            _modelViewPairs = new ConcurrentDictionary<TModel, TView>();

            // Reload, layout and the callback run together on the main thread, so the callback
            // sees the reloaded view.
            NSApplication.SharedApplication.BeginInvokeOnMainThread(() => {
                CollectionView.ReloadData();
                CollectionView.NeedsLayout = true;
                _onDataReloaded?.Invoke();
            });
        }
    }
}
