/*
 * Shows a view model's menu entries as rows of a table. When one is picked, the menu is closed
 * through the navigation service and then that entry's command runs. The layout is loaded from the
 * nib named after the class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using static AppKit.NSLayoutAttribute;
using RectangleF = System.Drawing.RectangleF;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    public partial class ContextMenuViewController : BaseViewController
    {
        private readonly Dictionary<Type, Type> _cellTypes;

        public ContextMenuViewController() : base(nameof(ContextMenuViewController))
        {
        }

        /// <summary>
        /// One row a menu entry; a picked entry closes the menu and runs.
        /// </summary>
        protected override void InitializeCustomViews()
        {
            // ViewModel must be a BaseMenuViewModel here, because any other type makes this cast
            // throw.
            var menu = (BaseMenuViewModel)ViewModel;
            tblView.Source = new ContextMenuTableSource(menu.MenuItems, item =>
            {
                Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(menu);
                // The menu is closed before the entry's command runs. An entry with no OkCommand
                // only closes the menu.
                item.OkCommand?.Execute(null);
            });
        }

        protected override void InitializeBindings()
        {
        }

        private void SetupView()
        {
        }

    }
}
