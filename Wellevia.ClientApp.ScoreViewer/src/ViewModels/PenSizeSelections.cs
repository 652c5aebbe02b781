using System.Collections.Generic;
using System.Linq;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels
{
    /// <summary>
    /// The pen sizes of the palette, and the one in use.
    /// </summary>
    public class PenSizeSelections
    {
        public PenSizeSelections(IEnumerable<PenSizeSelection> items)
        {
            Items = items.ToList();
        }

        public IReadOnlyList<PenSizeSelection> Items { get; }

        public int CurrentIndex { get; set; }

        public PenSizeSelection Current => Items[CurrentIndex];

        /// <summary>
        /// The index of the pen size in the palette (the nearest one for a size not in it).
        /// </summary>
        public int LoadSelection(PenSizeSelection selection)
        {
            var index = Items.ToList().IndexOf(selection);
            if (index >= 0 || selection == null)
                return System.Math.Max(0, index);
            return Items.Select((item, i) => (distance: System.Math.Abs(item.PenSize - selection.PenSize), i)).OrderBy(pair => pair.distance).First().i;
        }
    }
}
