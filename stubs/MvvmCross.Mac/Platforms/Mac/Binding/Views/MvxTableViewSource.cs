// Stand-in for MvvmCross's Mac platform (not served): a table source over a bound items source.
// One row per item; each cell view that owns a binding context gets its item as data context; a
// collection that notifies changes reloads the table; selecting a row sets SelectedItem and runs
// SelectionChangedCommand.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.ExtensionMethods;

namespace MvvmCross.Platforms.Mac.Binding.Views
{
    public class MvxTableViewSource : NSTableViewSource
    {
        private IEnumerable _itemsSource;
        private object _selectedItem;

        public MvxTableViewSource()
        {
        }

        public MvxTableViewSource(NSTableView tableView)
        {
            TableView = tableView;
        }

        public NSTableView TableView { get; set; }

        public virtual IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (ReferenceEquals(_itemsSource, value))
                    return;
                if (_itemsSource is INotifyCollectionChanged oldCollection)
                    oldCollection.CollectionChanged -= CollectionChangedOnCollectionChanged;
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged newCollection)
                    newCollection.CollectionChanged += CollectionChangedOnCollectionChanged;
                ReloadTableData();
            }
        }

        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(_selectedItem, value))
                    return;
                _selectedItem = value;
                SelectedItemChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectedItemChanged;

        public ICommand SelectionChangedCommand { get; set; }

        public virtual void ReloadTableData()
        {
            TableView?.ReloadData();
        }

        protected virtual void CollectionChangedOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            ReloadTableData();
        }

        public virtual object GetItemAt(nint row)
        {
            return row < 0 || _itemsSource == null ? null : _itemsSource.ElementAt((int)row);
        }

        public override nint GetRowCount(NSTableView tableView)
        {
            TableView = TableView ?? tableView;
            return _itemsSource.Count();
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            TableView = TableView ?? tableView;
            var view = GetOrCreateViewFor(tableView, tableColumn, row);
            if (view is IMvxBindingContextOwner owner)
                owner.BindingContext.DataContext = GetItemAt(row);
            return view;
        }

        /// <summary>The cell view for the row: a reusable view of the column's identifier.</summary>
        protected virtual NSView GetOrCreateViewFor(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            return tableView.MakeView(tableColumn?.Identifier ?? string.Empty, this);
        }

        public override void SelectionDidChange(NSNotification notification)
        {
            var row = TableView?.SelectedRow ?? -1;
            var item = GetItemAt(row);
            SelectedItem = item;
            var command = SelectionChangedCommand;
            if (item != null && command != null && command.CanExecute(item))
                command.Execute(item);
        }

        public virtual void OnClipBoundsChanged(NSNotification notification)
        {
        }

        public virtual void OnTableFrameChanged(NSNotification notification)
        {
        }
    }
}
