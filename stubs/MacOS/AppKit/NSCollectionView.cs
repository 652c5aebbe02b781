// Stand-in for AppKit (macOS host, not available here): NSCollectionView; ReloadData asks its data source for the items.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSCollectionView : NSView
    {
        private readonly Dictionary<string, Type> _itemClasses = new Dictionary<string, Type>();
        private readonly List<List<NSCollectionViewItem>> _sections = new List<List<NSCollectionViewItem>>();
        private readonly SortedSet<NSIndexPath> _selected = new SortedSet<NSIndexPath>();

        public NSCollectionView() { }
        public NSCollectionView(CGRect frameRect) : base(frameRect) { }
        public NSCollectionView(IntPtr handle) : base(handle) { }
        public NSCollectionView(NSCoder coder) : base(coder) { }
        protected NSCollectionView(NSObjectFlag t) : base(t) { }

        public virtual INSCollectionViewDataSource DataSource { get; set; }
        public virtual INSCollectionViewDelegate Delegate { get; set; }
        public virtual NSObject WeakDelegate { get => Delegate as NSObject; set => Delegate = value as INSCollectionViewDelegate; }
        public virtual NSCollectionViewItem ItemPrototype { get; set; }
        public virtual CGSize MaxItemSize { get; set; }
        public virtual bool Selectable { get; set; }
        public virtual bool AllowsMultipleSelection { get; set; }
        public virtual NSObject[] Content { get; set; }
        /// <summary>The items the collection shows, as bound.</summary>
        public virtual System.Collections.IEnumerable ItemsSource { get; set; }

        public virtual NSSet SelectionIndexPaths
        {
            get => new NSSet(_selected.Cast<NSObject>().ToArray());
            set
            {
                _selected.Clear();
                if (value != null)
                    foreach (var path in value.OfType<NSIndexPath>())
                        _selected.Add(path);
                UpdateSelectedItems();
            }
        }

        public virtual void RegisterClassForItem(Type itemClass, string identifier) => _itemClasses[identifier] = itemClass;

        /// <summary>
        /// A new item of the class registered for identifier; else, as from the nib named after the
        /// identifier, an item of the class of that name or an item whose view is of the NSView class
        /// of that name (outlets filled, then AwakeFromNib); else of the prototype's class.
        /// </summary>
        public virtual NSCollectionViewItem MakeItem(string identifier, NSIndexPath indexPath)
        {
            Type type = null;
            NSView view = null;
            if (identifier == null || !_itemClasses.TryGetValue(identifier, out type))
            {
                var named = identifier == null ? null : NibOutletLoader.TypeNamed(identifier,
                    t => typeof(NSCollectionViewItem).IsAssignableFrom(t) || typeof(NSView).IsAssignableFrom(t));
                if (named != null && typeof(NSView).IsAssignableFrom(named) && (view = NibOutletLoader.Create(named) as NSView) != null)
                {
                    NibOutletLoader.FillOutlets(view, view);
                    view.Identifier = identifier;
                    view.AwakeFromNib();
                }
                type = named != null && typeof(NSCollectionViewItem).IsAssignableFrom(named) ? named : ItemPrototype?.GetType() ?? typeof(NSCollectionViewItem);
            }
            // Always a new item here, while AppKit reuses items queued for reuse under the same
            // identifier.
            var item = (NSCollectionViewItem)Activator.CreateInstance(type, true);
            if (view != null)
                item.View = view;
            item.CollectionView = this;
            return item;
        }

        /// <summary>Rebuilds every item: section and item counts, then each item, from the data source.</summary>
        public virtual void ReloadData()
        {
            // Every item is built at once here, and its view is added with its frame unchanged;
            // AppKit asks the data source only for the items it is about to show and lays them
            // out.
            foreach (var item in _sections.SelectMany(s => s).Where(i => i != null))
                item.View.RemoveFromSuperview();
            _sections.Clear();
            var source = DataSource;
            if (source == null)
                return;
            // As the runtime asks the optional "numberOfSectionsInCollectionView:" of a source that exports it.
            var sections = (source as NSObject)?.FindSelector("numberOfSectionsInCollectionView:");
            var sectionCount = (source as NSCollectionViewDataSource)?.GetNumberOfSections(this) ?? (nint?)sections?.Invoke(source, new object[] { this }) ?? 1;
            for (nint section = 0; section < sectionCount; section++)
            {
                var items = new List<NSCollectionViewItem>();
                _sections.Add(items);
                var count = source.GetNumberofItems(this, section);
                for (nint i = 0; i < count; i++)
                {
                    var path = NSIndexPath.FromItemSection(i, section);
                    var item = source.GetItem(this, path);
                    if (item != null)
                    {
                        item.CollectionView = this;
                        item.Selected = _selected.Contains(path);
                        AddSubview(item.View);
                        (Delegate as NSCollectionViewDelegate)?.WillDisplayItem(this, item, path);
                    }
                    items.Add(item);
                }
            }
            _selected.RemoveWhere(p => p.Section >= _sections.Count || p.Item >= _sections[p.Section].Count);
        }

        public virtual NSCollectionViewItem GetItem(NSIndexPath indexPath)
        {
            if (indexPath == null || indexPath.Section >= _sections.Count)
                return null;
            var items = _sections[indexPath.Section];
            return indexPath.Item < items.Count ? items[indexPath.Item] : null;
        }

        public virtual NSCollectionViewItem ItemAtIndex(nint index) => GetItem(NSIndexPath.FromItemSection(index, 0));

        public virtual NSIndexPath GetIndexPath(NSCollectionViewItem item)
        {
            for (var s = 0; s < _sections.Count; s++)
            {
                var i = _sections[s].IndexOf(item);
                if (i >= 0)
                    return NSIndexPath.FromItemSection(i, s);
            }
            return null;
        }

        /// <summary>The item whose view's frame holds point, if any.</summary>
        public virtual NSIndexPath GetIndexPath(CGPoint point)
        {
            for (var s = 0; s < _sections.Count; s++)
                for (var i = 0; i < _sections[s].Count; i++)
                {
                    var item = _sections[s][i];
                    if (item != null && item.IsViewLoaded && item.View.Frame.Contains(point))
                        return NSIndexPath.FromItemSection(i, s);
                }
            return null;
        }

        /// <summary>
        /// Does nothing here, while AppKit scrolls the items into view.
        /// </summary>
        public virtual void ScrollToItems(NSSet indexPaths, NSCollectionViewScrollPosition scrollPosition) { }

        /// <summary>Selects the items and tells the delegate, as clicking them would.</summary>
        public virtual void SelectItems(NSSet indexPaths, NSCollectionViewScrollPosition scrollPosition)
        {
            // Unlike AppKit, whose programmatic selection sends no delegate selection messages,
            // this stub calls ItemsSelected below.
            if (!AllowsMultipleSelection)
                _selected.Clear();
            foreach (var path in indexPaths.OfType<NSIndexPath>())
                _selected.Add(path);
            UpdateSelectedItems();
            (Delegate as NSCollectionViewDelegate)?.ItemsSelected(this, indexPaths);
        }

        public virtual void SelectAll(NSObject sender) => SelectItems(new NSSet(AllPaths().Cast<NSObject>().ToArray()), NSCollectionViewScrollPosition.None);

        /// <summary>
        /// Rebuilds every item here, while AppKit reloads only the items at the given paths.
        /// </summary>
        public virtual void ReloadItems(NSSet indexPaths) => ReloadData();

        private IEnumerable<NSIndexPath> AllPaths()
        {
            for (var s = 0; s < _sections.Count; s++)
                for (var i = 0; i < _sections[s].Count; i++)
                    yield return NSIndexPath.FromItemSection(i, s);
        }

        private void UpdateSelectedItems()
        {
            foreach (var path in AllPaths())
            {
                var item = GetItem(path);
                if (item != null)
                    item.Selected = _selected.Contains(path);
            }
        }
    }
}
