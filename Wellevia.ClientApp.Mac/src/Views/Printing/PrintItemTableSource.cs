using System.Reactive.Disposables;
using System.Reactive.Threading.Tasks;
using AppKit;
using Foundation;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Serilog;

namespace Wellevia.ClientApp.Mac.Views.Printing
{
    /// <summary>
    /// Gives the print list its own table source type, whose cells are made from the cell type.
    /// </summary>
    public class PrintItemTableSource<TModel, TView> : BaseTableSource<TModel, TView> where TView : BaseTableViewCell<TModel>
    {
        /// <summary>
        /// The screen the list is shown in, and the print its cells start.
        /// </summary>
        public NSViewController Owner { get; set; }

        public Wellevia.ClientApp.ScoreViewer.ViewModels.PrintViewModel ViewModel { get; set; }

        /// <summary>
        /// A row's cell is a cell of the cell type's identifier.
        /// </summary>
        protected override NSView GetOrCreateViewFor(NSTableView tableView, NSTableColumn tableColumn, nint row)
            => tableView.MakeView(typeof(TView).Name, this);
    }
}
