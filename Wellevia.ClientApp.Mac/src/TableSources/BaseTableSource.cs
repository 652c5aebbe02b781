/*
 * Table view sources for the Mac app, built on MvvmCross's MvxTableViewSource. BaseTableSource
 * trims the table to a given row count and also drops the frosting and loading-indicator rows that
 * lie within it. It stops table scrolling before collection changes reach the base class, and
 * unhooks the old collection's change handler when the items source is replaced.
 * BasePlainTableSource repeats the trimming and unhooking without the special rows. ScrolledToEnd
 * is an empty hook that the pagination subclass overrides.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

using AppKit;

using Foundation;

using MvvmCross.Commands;
using MvvmCross.Platforms.Mac.Binding.Views;
using MvvmCross.ViewModels;

namespace Wellevia.ClientApp.Mac.TableSources
{
    using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
    using Wellevia.ClientApp.Mac.Views;
    using Wellevia.ClientApp.Mac.Views.CustomControls;

    /// <summary>
    /// TView must be a BaseTableViewCell of TModel, which ties the cell type to the row model it
    /// binds.
    /// </summary>
    public abstract class BaseTableSource<TModel, TView> : MvxTableViewSource
        where TView : BaseTableViewCell<TModel>
    {
        /// <summary>
        /// Write-only. Setting it to n removes every row at index n or beyond, then the frosting
        /// row and the loading-indicator row if either lies below n, all in one
        /// BeginUpdates/EndUpdates batch. Example: 12 rows, n = 10, frosting at row 4, loading at
        /// row 7: rows 10 and 11 go, then row 4, then the loading row, which is now at 6.
        /// </summary>
        protected int LastLoadedItemsCount
        {
            set
            {
                // Does nothing unless the view for row 0, column 0 already exists; passing false
                // keeps GetView from creating it.
                if (TableView.GetView(0, 0, false) != null)
                {
                    TableView.BeginUpdates();

                    var itemFrostingViewIndex = -1;
                    var itemLoadingIndicatorIndex = -1;
                    // Scans the table's direct subviews; if several views of one kind are found,
                    // the last one scanned sets the index.
                    for (var index = 0; index < TableView.Subviews.Length; index++)
                    {
                        var subView = TableView.Subviews[index];
                        if (subView is InstrumentDetailCellItemFrostingView)
                        {
                            itemFrostingViewIndex = (int)TableView.RowForView(subView);
                        }
                        else if (subView is InstrumentDetailLoadingIndicatorView)
                        {
                            itemLoadingIndicatorIndex = (int)TableView.RowForView(subView);
                        }
                    }

                    var rowCount = (int)TableView.RowCount;
                    if (rowCount > value)
                    {
                        TableView.RemoveRows(NSIndexSet.FromNSRange(new NSRange(value, rowCount - value)), NSTableViewAnimation.None);
                    }

                    // A frosting row at or past value was already removed by the trim above, so
                    // only one below it is removed here.
                    if (itemFrostingViewIndex != -1 && itemFrostingViewIndex < value)
                    {
                        TableView.RemoveRows(NSIndexSet.FromIndex(itemFrostingViewIndex), default(NSTableViewAnimation));
                    }
                    if (itemLoadingIndicatorIndex != -1 && itemLoadingIndicatorIndex < value)
                    {
                        // The frosting row removed above moves this row up by one.
                        if (itemFrostingViewIndex != -1 && itemFrostingViewIndex < itemLoadingIndicatorIndex) itemLoadingIndicatorIndex--;
                        TableView.RemoveRows(NSIndexSet.FromIndex(itemLoadingIndicatorIndex), default(NSTableViewAnimation));
                    }
                    TableView.EndUpdates();
                }
            }
        }

        /// <summary>
        /// Declared with new rather than override, so only calls made through this class's type
        /// reach it; after the base handling it marks the table for redraw.
        /// </summary>
        public new void OnClipBoundsChanged(NSNotification notification)
        {
            base.OnClipBoundsChanged(notification);
            this.TableView.NeedsDisplay = true;
        }

        public new void OnTableFrameChanged(NSNotification notification)
        {
            base.OnTableFrameChanged(notification);
            this.TableView.NeedsDisplay = true;
        }

        public override IEnumerable ItemsSource
        {
            set
            {
                if (!this.Equals(value) && ItemsSource is INotifyCollectionChanged notifyCollection)
                {
                    // Detaches this source's handler from the outgoing collection before
                    // base.ItemsSource takes the new value.
                    notifyCollection.CollectionChanged -= this.CollectionChangedOnCollectionChanged;
                }

                base.ItemsSource = value;
            }
        }

        /// <summary>
        /// Stops any scrolling in progress before the base class applies row changes. The casts
        /// assume TableView is a WelleviaTableView, so any other table type throws here.
        /// </summary>
        protected override void CollectionChangedOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            (TableView as WelleviaTableView).StopScrolling();
            (TableView as WelleviaTableView).StopNavigationPartsScrolling();

            base.CollectionChangedOnCollectionChanged(sender, args);
        }

        /// <summary>
        /// Empty by default; BaseTableSourceWithPagination overrides it to load the next page.
        /// </summary>
        protected virtual void ScrolledToEnd()
        {
        }

        /// <summary>
        /// Scrolls the clip view back to the origin, then ReflectScrolledClipView brings the scroll
        /// view's scrollers in line with that position.
        /// </summary>
        private void OnDataReload()
        {
            TableView.EnclosingScrollView.ContentView.ScrollToPoint(new CoreGraphics.CGPoint());
            TableView.EnclosingScrollView.ReflectScrolledClipView(TableView.EnclosingScrollView.ContentView);
        }
    }

    /// <summary>
    /// Same trimming and unhooking as BaseTableSource, but without frosting or loading rows. It
    /// also does not require TableView to be a WelleviaTableView.
    /// </summary>
    public abstract class BasePlainTableSource : MvxTableViewSource
    {
        /// <summary>
        /// Trims unconditionally, unlike BaseTableSource, which waits until row 0's view exists.
        /// Example: 8 rows and value 5 removes rows 5 to 7; value 8 or more removes nothing.
        /// </summary>
        protected int LastLoadedItemsCount
        {
            set
            {
                var rowCount = (int)TableView.RowCount;
                if (rowCount > value)
                {
                    TableView.RemoveRows(NSIndexSet.FromNSRange(new NSRange(value, rowCount - value)), NSTableViewAnimation.None);
                }
            }
        }

        public void BoundsDidChangeNotification(NSNotification notification)
        {
            this.TableView.NeedsDisplay = true;
        }

        public override IEnumerable ItemsSource
        {
            set
            {
                // Compares the current source with the new one, so reassigning the same collection
                // keeps its handler attached.
                if (!Equals(ItemsSource, value) && ItemsSource is INotifyCollectionChanged notifyCollection)
                {
                    notifyCollection.CollectionChanged -= this.CollectionChangedOnCollectionChanged;
                }

                base.ItemsSource = value;
            }
        }

        protected override void CollectionChangedOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            (TableView as WelleviaTableView)?.StopScrolling();

            base.CollectionChangedOnCollectionChanged(sender, args);
        }

        protected virtual void ScrolledToEnd()
        {
        }

        private void OnDataReload()
        {
            TableView.EnclosingScrollView.ContentView.ScrollToPoint(new CoreGraphics.CGPoint());
            TableView.EnclosingScrollView.ReflectScrolledClipView(TableView.EnclosingScrollView.ContentView);
        }
    }
}
