using AppKit;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Mac.Converters;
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

        /// <summary>
        /// The row's cover, title and artist, read from the item's members of those names, show in
        /// CellContent, made here under the cell's own controls; the cells that show their item
        /// through it (uploads, offline, playlist edit) call this first.
        /// </summary>
        protected override void SetBindings()
        {
            base.SetBindings();
            CellContent = new LibraryCellView { Frame = Bounds };
            AddSubview(CellContent, NSWindowOrderingMode.Below, null);
            using (var set = this.CreateBindingSet<BaseLibraryCell<TModel>, TModel>())
            {
                set.Bind(CellContent.ImgView).For(nameof(MvxCachedImageView.ImagePath)).To("Cover");
                set.Bind(CellContent.TxtFldTitle).To("Title");
                set.Bind(CellContent.TxtFldSubtitle).To("Artist").WithConversion<WhiteSpaceToEmptyStringConverter>();
            }
        }
    }
}
