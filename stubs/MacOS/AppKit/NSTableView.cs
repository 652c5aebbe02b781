// Stand-in for AppKit (macOS host, not available here): NSTableView; ReloadData asks its source for the rows and their views.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSTableView : NSControl
    {
        public static readonly NSString SelectionDidChangeNotification = new NSString("NSTableViewSelectionDidChangeNotification");

        private readonly List<NSTableColumn> _columns = new List<NSTableColumn>();
        private readonly List<NSTableRowView> _rows = new List<NSTableRowView>();
        private readonly List<NSView[]> _cells = new List<NSView[]>();
        private readonly Dictionary<string, Queue<NSView>> _reusable = new Dictionary<string, Queue<NSView>>();
        private readonly SortedSet<nint> _selected = new SortedSet<nint>();
        private INSTableViewDataSource _dataSource;
        private INSTableViewDelegate _delegate;

        public NSTableView() { }
        public NSTableView(CGRect frameRect) : base(frameRect) { }
        public NSTableView(IntPtr handle) : base(handle) { }
        public NSTableView(NSCoder coder) : base(coder) { }
        protected NSTableView(NSObjectFlag t) : base(t) { }

        public event EventHandler SelectionDidChange;
        /// <summary>
        /// This event is never raised in this stub; AppKit raises it on a double-click in the
        /// table.
        /// </summary>
        public event EventHandler DoubleClick;

        /// <summary>The table shows the new source's rows (AppKit asks for them on its next layout).</summary>
        public virtual NSTableViewSource Source
        {
            get => _dataSource as NSTableViewSource;
            set { _dataSource = value; _delegate = value; ReloadData(); }
        }
        public virtual INSTableViewDataSource DataSource { get => _dataSource; set => _dataSource = value; }
        public virtual INSTableViewDelegate Delegate { get => _delegate; set => _delegate = value; }
        public virtual NSObject WeakDataSource { get => _dataSource as NSObject; set => _dataSource = value as INSTableViewDataSource; }
        public virtual NSObject WeakDelegate { get => _delegate as NSObject; set => _delegate = value as INSTableViewDelegate; }

        public virtual nfloat RowHeight { get; set; } = 17;
        public virtual CGSize IntercellSpacing { get; set; } = new CGSize(3, 2);
        public virtual NSColor BackgroundColor { get; set; }
        public virtual NSColor GridColor { get; set; }
        public virtual NSTableViewGridStyle GridStyleMask { get; set; }
        public virtual NSTableViewSelectionHighlightStyle SelectionHighlightStyle { get; set; }
        public virtual NSTableViewStyle Style { get; set; }
        public virtual bool AllowsMultipleSelection { get; set; }

        public virtual nint RowCount => _rows.Count;
        /// <summary>
        /// This gives the lowest selected row here; AppKit gives the row most recently selected.
        /// </summary>
        public virtual nint SelectedRow => _selected.Count == 0 ? -1 : _selected.Min;

        public virtual NSTableColumn[] TableColumns() => _columns.ToArray();

        public virtual void AddColumn(NSTableColumn tableColumn)
        {
            _columns.Add(tableColumn);
            tableColumn.TableView = this;
        }

        /// <summary>Rebuilds every row: the row count from the data source, then each row view and cell view from the delegate.</summary>
        public virtual void ReloadData()
        {
            foreach (var cells in _cells)
                foreach (var view in cells)
                    Recycle(view);
            foreach (var row in _rows)
                row.RemoveFromSuperview();
            _rows.Clear();
            _cells.Clear();
            // Every row and its cell views are made at once here; AppKit makes views only for the
            // rows in view.
            var count = GetRowCountFromSource();
            for (nint row = 0; row < count; row++)
                InsertRowAt(row);
            var stale = _selected.Where(r => r >= count).ToList();
            foreach (var row in stale)
                _selected.Remove(row);
            // The rows that stay selected are drawn selected.
            for (var r = 0; r < _rows.Count; r++)
                _rows[r].Selected = _selected.Contains(r);
        }

        public virtual void ReloadData(NSIndexSet rowIndexes, NSIndexSet columnIndexes)
        {
            foreach (var index in rowIndexes)
            {
                var row = (nint)index;
                if (row < 0 || row >= _rows.Count)
                    continue;
                var columns = ColumnsForViews();
                for (var c = 0; c < columns.Length; c++)
                {
                    if (columnIndexes != null && columnIndexes.Count > 0 && !columnIndexes.Contains(c))
                        continue;
                    Recycle(_cells[(int)row][c]);
                    _cells[(int)row][c] = MakeCellView(columns[c], row, _rows[(int)row]);
                }
            }
        }

        /// <summary>
        /// The animation options are ignored here, so removed rows vanish at once.
        /// </summary>
        public virtual void RemoveRows(NSIndexSet indexes, NSTableViewAnimation removalOptions)
        {
            foreach (var index in indexes.ToArray().OrderByDescending(i => i))
            {
                var row = (int)index;
                if (row < 0 || row >= _rows.Count)
                    continue;
                foreach (var view in _cells[row])
                    Recycle(view);
                _rows[row].RemoveFromSuperview();
                _rows.RemoveAt(row);
                _cells.RemoveAt(row);
                _selected.Remove(row);
                var shifted = _selected.Where(r => r > row).ToList();
                foreach (var r in shifted)
                {
                    _selected.Remove(r);
                    _selected.Add(r - 1);
                }
            }
        }

        /// <summary>
        /// These four do nothing here. In AppKit, NoteHeightOfRowsWithIndexesChanged asks the
        /// delegate for new heights and ScrollRowToVisible scrolls the enclosing scroll view.
        /// </summary>
        public virtual void BeginUpdates() { }
        public virtual void EndUpdates() { }
        public virtual void NoteHeightOfRowsWithIndexesChanged(NSIndexSet indexSet) { }
        public virtual void ScrollRowToVisible(nint row) { }

        /// <summary>
        /// A reusable view of the identifier, else a new view of the NSView class the identifier names, loaded as the
        /// table's nib would make it (outlets filled, then AwakeFromNib); null when no class has that name.
        /// </summary>
        public virtual NSView MakeView(string identifier, NSObject owner)
        {
            if (identifier == null)
                return null;
            if (_reusable.TryGetValue(identifier, out var queue) && queue.Count > 0)
                return queue.Dequeue();
            // This stub finds the view by class name and ignores owner. AppKit looks among the
            // nibs registered with the table and the prototype views in its nib, and fills the
            // owner's outlets.
            var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(NibOutletLoader.LoadableTypes)
                .FirstOrDefault(t => t.Name == identifier && typeof(NSView).IsAssignableFrom(t) && !t.IsAbstract);
            if (type == null || !(NibOutletLoader.Create(type) is NSView view))
                return null;
            NibOutletLoader.FillOutlets(view, view);
            view.Identifier = identifier;
            view.AwakeFromNib();
            return view;
        }

        public virtual NSView GetView(nint column, nint row, bool makeIfNecessary)
        {
            if (row < 0 || row >= _cells.Count || column < 0 || column >= _cells[(int)row].Length)
                return null;
            return _cells[(int)row][(int)column];
        }

        public virtual NSView GetView(NSTableColumn column, nint row, bool makeIfNecessary) =>
            GetView(_columns.IndexOf(column), row, makeIfNecessary);

        public virtual NSTableRowView GetRowView(nint row, bool makeIfNecessary) =>
            row >= 0 && row < _rows.Count ? _rows[(int)row] : null;

        public virtual nint RowForView(NSView view)
        {
            for (var v = view; v != null; v = v.Superview)
            {
                var index = _rows.IndexOf(v as NSTableRowView);
                if (index >= 0)
                    return index;
                for (var r = 0; r < _cells.Count; r++)
                    if (Array.IndexOf(_cells[r], v) >= 0)
                        return r;
            }
            return -1;
        }

        /// <summary>Selects one row (the delegate may refuse it) and tells the delegate, as a click on the row would.</summary>
        public virtual void SelectRow(nint row, bool byExtendingSelection)
        {
            // A row below 0 selects none: unless extending, the selection is cleared.
            if (row < 0 && !byExtendingSelection && _selected.Count > 0)
            {
                _selected.Clear();
                SelectionChanged();
                return;
            }
            // ShouldSelect is asked here even for a call from code; AppKit asks the delegate only
            // when the user selects.
            if (row < 0 || row >= _rows.Count || !ShouldSelect(row))
                return;
            if (!byExtendingSelection || !AllowsMultipleSelection)
                _selected.Clear();
            _selected.Add(row);
            SelectionChanged();
        }

        private void SelectionChanged()
        {
            var rows = _selected.ToList();
            for (var r = 0; r < _rows.Count; r++)
                _rows[r].Selected = rows.Contains(r);
            var notification = NSNotification.FromName(SelectionDidChangeNotification, this);
            if (_delegate is NSTableViewSource source)
                source.SelectionDidChange(notification);
            else if (_delegate is NSTableViewDelegate tableDelegate)
                tableDelegate.SelectionDidChange(notification);
            SelectionDidChange?.Invoke(this, EventArgs.Empty);
        }

        private bool ShouldSelect(nint row)
        {
            if (_delegate is NSTableViewSource source)
                return source.ShouldSelectRow(this, row);
            if (_delegate is NSTableViewDelegate tableDelegate)
                return tableDelegate.ShouldSelectRow(this, row);
            return true;
        }

        private nint GetRowCountFromSource()
        {
            if (_dataSource is NSTableViewSource source)
                return source.GetRowCount(this);
            if (_dataSource is NSTableViewDataSource dataSource)
                return dataSource.GetRowCount(this);
            return 0;
        }

        private NSTableColumn[] ColumnsForViews()
        {
            // AppKit adds no column of its own; a table without columns shows no cells.
            if (_columns.Count == 0)
                AddColumn(new NSTableColumn("Column"));
            return _columns.ToArray();
        }

        private void InsertRowAt(nint row)
        {
            NSTableRowView rowView = null;
            nfloat height = RowHeight;
            if (_delegate is NSTableViewSource source)
            {
                rowView = source.GetRowView(this, row);
                height = source.GetRowHeight(this, row);
            }
            else if (_delegate is NSTableViewDelegate tableDelegate)
            {
                rowView = tableDelegate.GetRowView(this, row);
                height = tableDelegate.GetRowHeight(this, row);
            }
            rowView ??= new NSTableRowView();
            // Every row view sits at y 0 here; AppKit stacks the rows by their heights and
            // spacing.
            rowView.Frame = new CGRect(0, 0, Bounds.Width, height);
            _rows.Insert((int)row, rowView);
            AddSubview(rowView);
            var columns = ColumnsForViews();
            var cells = new NSView[columns.Length];
            _cells.Insert((int)row, cells);
            for (var c = 0; c < columns.Length; c++)
                cells[c] = MakeCellView(columns[c], row, rowView);
            if (_delegate is NSTableViewSource s)
                s.DidAddRowView(this, rowView, row);
            else if (_delegate is NSTableViewDelegate d)
                d.DidAddRowView(this, rowView, row);
        }

        private NSView MakeCellView(NSTableColumn column, nint row, NSTableRowView rowView)
        {
            NSView view = null;
            if (_delegate is NSTableViewSource source)
                view = source.GetViewForItem(this, column, row);
            else if (_delegate is NSTableViewDelegate tableDelegate)
                view = tableDelegate.GetViewForItem(this, column, row);
            if (view != null && view.Superview != rowView)
                rowView.AddSubview(view);
            return view;
        }

        private void Recycle(NSView view)
        {
            if (view == null)
                return;
            view.RemoveFromSuperview();
            if (view.Identifier == null)
                return;
            if (!_reusable.TryGetValue(view.Identifier, out var queue))
                _reusable[view.Identifier] = queue = new Queue<NSView>();
            queue.Enqueue(view);
        }
    }

    [Flags]
    public enum NSTableViewGridStyle : ulong
    {
        None = 0,
        SolidVerticalLine = 1 << 0,
    }
}
