using Foundation;
using AppKit;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Entities.Page;
using Wellevia.ClientApp.Core.Entities.Users;
using MvvmCross;
using static Wellevia.ClientApp.Core.Constants.LoginConstants;
using Wellevia.ClientApp.Mac.TableSources.Cells.Library;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using MvvmCross.Core.ViewModels;
using Wellevia.ClientApp.Core.Entities;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using CoreGraphics;
using Wellevia.ClientApp.Mac.Views.Base;
using Wellevia.ClientApp.Core.Entities.Catalog;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
    /// <summary>
    /// Collection data source for discover strips using untyped models, so any item type reaches
    /// SetupView as object.
    /// </summary>
    public class StripCellSource : BaseCollectionViewDataSource<object, BaseCollectionView>
    {
        /// <summary>
        /// Declared readonly and never assigned, so it stays null for the life of the source.
        /// </summary>
        readonly IDefaultImagesProvider _defaultImagesProvider;

        /// <summary>
        /// Empty override: cells are returned without any binding from the model.
        /// </summary>
        public override void SetupView(object model, BaseCollectionView view)
        {

        }
    }
}
