using System;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    /// <summary>
    /// Collection view that reports the item view under a mouse click instead of relying on
    /// selection.
    /// </summary>
    [Register("MultiSelectionCollectionView")]
    public class MultiSelectionCollectionView : NSCollectionView
    {
        private EventHandler<NSView> _viewClicked;

        public event EventHandler<NSView> ViewClicked
        {
            add
            {
                _viewClicked += value;
            }

            remove
            {
                _viewClicked -= value;
            }
        }

        private NSView _clickedView;

        #region Constructors
        // We need the coder constructor for the designer to work
        public MultiSelectionCollectionView(NSCoder coder) : base(coder)
        {
        }

        // We need the handle constructor
        protected internal MultiSelectionCollectionView(IntPtr handle) : base(handle)
        {
        }

        // We need the CGRect constructor for the DesignTime
        public MultiSelectionCollectionView(CoreGraphics.CGRect frameRect) : base(frameRect)
        {
        }

        // We need the NoArgs constructors for the FormsRenderer
        public MultiSelectionCollectionView() : base()
        {
        }

        // We need the NSObjectFlag constructor for our subclasses
        protected MultiSelectionCollectionView(NSObjectFlag t) : base(t)
        {
        }

        #endregion
        #region NSResponder
        /// <summary>
        /// Clicks outside any item, or on an index with no item, are ignored. The base MouseDown is
        /// never called, so built-in selection does not happen here.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
            // Passing null converts the point from window coordinates into this view's
            // coordinates.
            var clickedPoint = ConvertPointFromView(theEvent.LocationInWindow, null);
            var indexPath = GetIndexPath(clickedPoint);
            if (indexPath == null)
                return;

            var index = indexPath.Item;
            var selectedItem = ItemAtIndex(index);
            if (selectedItem == null)
                return;

            _clickedView = selectedItem.View;

            if (_viewClicked != null)
                _viewClicked(this, _clickedView);
        }
        #endregion
    }
}
