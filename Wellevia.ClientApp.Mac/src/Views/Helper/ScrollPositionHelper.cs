using System;

namespace Wellevia.ClientApp.Mac.Views.Helper
{
    /// <summary>
    /// Where a paged strip of items settles after the user scrolled it.
    /// </summary>
    public static class ScrollPositionHelper
    {
        /// <summary>
        /// The item the strip snaps to: the one the offset lies closest to, within the items shown;
        /// -1 when the strip is already on an item's edge (nothing to snap) or has no items.
        /// </summary>
        public static int HandlePositionFromOutside(int scrolledItem, int itemCount, int itemWidth, nfloat offset)
        {
            if (itemCount <= 0 || itemWidth <= 0)
                return -1;
            var remainder = offset % itemWidth;
            if (remainder == 0)
                return -1;
            var row = (int)Math.Round((double)(offset / itemWidth));
            return Math.Max(0, Math.Min(itemCount - 1, row));
        }
    }
}
