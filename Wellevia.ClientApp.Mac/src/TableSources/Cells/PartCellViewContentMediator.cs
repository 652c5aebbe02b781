using System;
using Wellevia.ClientApp.Core.ViewModels.Navigator;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    /// <summary>
    /// Holds what a part cell's content follows besides its part: whether it shows in the
    /// navigator, and whom to tell when the cell changes its height.
    /// </summary>
    public class PartCellViewContentMediator
    {
        public PartCellViewContentMediator(PartCell cell, PartViewModel viewModel)
        {
            Cell = cell;
            ViewModel = viewModel;
        }

        public PartCell Cell { get; }

        public PartViewModel ViewModel { get; }

        /// <summary>
        /// Gets the height difference each time the cell grows or shrinks.
        /// </summary>
        public Action<nfloat> OnCellResized { get; set; }

        public bool DisplayedInNavigator { get; set; }
    }
}
