using System.Linq;
using AppKit;
using Foundation;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.MyLibrary;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// The sort menu of a list: one sort menu row a sort entry. It has no nib: its table is built
    /// in code.
    /// </summary>
    [Register(nameof(SortMenuPopup))]
    public class SortMenuPopup : BasePopupView
    {
        private ViewWithCommand _viewContent;
        private NSTableView _tblView;

        public SortMenuPopup() : base(nameof(SortMenuPopup))
        {
        }

        protected override ViewWithCommand ViewContent => _viewContent;

        protected override void InitializeCustomViews()
        {
            _tblView = new NSTableView();
            _viewContent = new ViewWithCommand();
            _viewContent.AddSubviewFillXY(_tblView);
            View.AddSubviewFillXY(_viewContent);
        }

        /// <summary>
        /// A clicked entry becomes the menu's selected sort, and the popup closes with its task
        /// completed, so the list sorts by it.
        /// </summary>
        protected override void InitializeBindings()
        {
            var menu = (SortMenuViewModel)ViewModel;
            foreach (var item in menu.MenuItems.OfType<SortMenuItem>())
            {
                item.OkCommand = new MvxCommand(() =>
                {
                    item.IsSelected = true;
                    ClosePopup(true);
                });
            }
            _tblView.Source = LibraryItemsTableSource<ContextMenuItem, SortMenuItemCell>.Create(_tblView, menu.MenuItems);
        }
    }
}
