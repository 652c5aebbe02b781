// Stand-in for AppKit (macOS host, not available here): NSTabView keeps its items and the selected one; selecting shows the item's view and raises the selection events.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSTabView : NSView
	{
		private readonly List<NSTabViewItem> _items = new List<NSTabViewItem>();

		public NSTabView() { }
		public NSTabView(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSTabView(NSCoder coder) : base(coder) { }
		public NSTabView(CGRect frameRect) : base(frameRect) { }
		protected NSTabView(NSObjectFlag t) : base(t) { }

		public event EventHandler<NSTabViewItemEventArgs> WillSelect;
		public event EventHandler<NSTabViewItemEventArgs> DidSelect;
		public event EventHandler NumberOfItemsChanged;

		public virtual bool DrawsBackground { get; set; } = true;
		public virtual NSTabViewItem[] Items => _items.ToArray();
		public virtual nint Count => _items.Count;
		public NSTabViewItem[] TabViewItems => Items;
		public nint SelectedIndex => _items.IndexOf(Selected);
		public virtual NSTabViewItem Selected { get; private set; }

		public virtual void Add(NSTabViewItem tabViewItem) { Insert(tabViewItem, _items.Count); }
		public virtual void AddTabViewItem(NSTabViewItem tabViewItem) { Add(tabViewItem); }

		public virtual void Insert(NSTabViewItem tabViewItem, nint index)
		{
			_items.Insert((int)index, tabViewItem);
			tabViewItem.TabView = this;
			NumberOfItemsChanged?.Invoke(this, EventArgs.Empty);
			if (Selected == null)
				Select(tabViewItem);
		}

		public virtual void Remove(NSTabViewItem tabViewItem)
		{
			var index = _items.IndexOf(tabViewItem);
			if (index < 0)
				return;
			_items.RemoveAt(index);
			tabViewItem.TabView = null;
			if (Selected == tabViewItem) {
				tabViewItem.View?.RemoveFromSuperview();
				Selected = null;
				if (_items.Count > 0)
					Select(_items[Math.Min(index, _items.Count - 1)]);
			}
			NumberOfItemsChanged?.Invoke(this, EventArgs.Empty);
		}

		public virtual nint IndexOf(NSTabViewItem tabViewItem) => _items.IndexOf(tabViewItem);
		public virtual nint IndexOf(NSObject identifier) => _items.FindIndex(i => Equals(i.Identifier, identifier));

		public virtual void SelectAt(nint index) { Select(_items[(int)index]); }
		public virtual void SelectTabViewItem(NSTabViewItem tabViewItem) { Select(tabViewItem); }

		/// <summary>Makes the item the selected one and shows its view in place of the previous one.</summary>
		public virtual void Select(NSTabViewItem tabViewItem)
		{
			if (tabViewItem == null || tabViewItem == Selected)
				return;
			var args = new NSTabViewItemEventArgs(tabViewItem);
			WillSelect?.Invoke(this, args);
			Selected?.View?.RemoveFromSuperview();
			Selected = tabViewItem;
			var view = tabViewItem.View;
			if (view != null) {
				// The item view fills the whole tab view here; AppKit fits it to the content area
				// inside the tabs and border.
				view.Frame = new CGRect(0, 0, Frame.Width, Frame.Height);
				AddSubview(view);
			}
			DidSelect?.Invoke(this, args);
		}
	}
}
