using System.Reactive.Disposables;
using System.Reactive.Threading.Tasks;
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.TableSource;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.Notifications.Cells;
using Wellevia.Controls.Fonts;
using Wellevia.ClientApp.Core.Infrastructure.Messaging;
using Serilog;

namespace Wellevia.ClientApp.Mac.Views.Printing
{
    /// <summary>
    /// Adds no behaviour; it only gives the print list its own table source type.
    /// </summary>
    public class PrintItemTableSource<TModel, TView> : BaseTableSource<TModel, TView> where TView : BaseTableViewCell<TModel> {}
}
