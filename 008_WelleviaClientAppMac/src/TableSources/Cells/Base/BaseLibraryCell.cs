using AppKit;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources.Cells.Base
{
    public abstract class BaseLibraryCell<TModel> : BaseTableViewCell<TModel>
    {
        protected LibraryCellView CellContent { get; set; }

        public bool IsEnabled
        {
            set
            {
            }
        }

        void Initialize()
        {
        }

        /// <summary>
        /// Base setup, including layer initialisation, runs before this class's own Initialize.
        /// </summary>
        protected override void SetupCellView()
        {
            base.SetupCellView();
            Initialize();
        }
    }
}
