/*
 * Shows a horizontally scrolled carousel of content items with previous and next buttons, driven
 * by an IContentCarouselsViewModel set as DataContext. SetupView must run once the outlets are
 * connected: it makes a CarouselSource for the collection view, hooks the scroll view's Scrolled
 * event and binds the items, buttons and CarouselIndex. The source calls OnItemViewCreated for
 * each item it sets up, which records the view in ProfileItemViews and raises CellViewCreated.
 * Every scroll request goes through ScrollToIndex, which checks the index against the source's
 * item count.
 */
using System.Linq;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.Utils;
using Wellevia.ClientApp.Mac.Converters;
using Wellevia.ClientApp.Mac.Helpers.ValueConverters;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Carousel;
using Wellevia.ClientApp.Mac.Views.Base;
using MvvmCross;

namespace Wellevia.ClientApp.Mac.Views.Carousel
{
    [Register("CarouselView")]
    public class CarouselView : CustomViewBase<CarouselView>, IMvxBindingContextOwner
    {
        /// <summary>
        /// CarouselSource passes this to its base constructor, so the outlet must be connected
        /// before SetupView builds the source.
        /// </summary>
        public NSCollectionView CollectionView => collectionView;

        /// <summary>
        /// Made with the view; the bindings built in SetupView take their values from whatever
        /// DataContext is set on it.
        /// </summary>
        public IMvxBindingContext BindingContext { get; set; } = new MvxBindingContext();

        /// <summary>
        /// The carousel's view model, an IContentCarouselsViewModel.
        /// </summary>
        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        /// <summary>
        /// Holds each item view once, because OnItemViewCreated skips a view it already holds.
        /// </summary>
        private readonly System.Collections.Generic.List<NSView> _profileItemViews = new System.Collections.Generic.List<NSView>();

        /// <summary>
        /// The item views the carousel has made, in the order made.
        /// </summary>
        public System.Collections.Generic.IList<NSView> ProfileItemViews => _profileItemViews;

        /// <summary>
        /// Runs with the item's index each time the carousel sets up an item view.
        /// </summary>
        public System.EventHandler<nint> CellViewCreated { get; set; }

        /// <summary>
        /// Commands the carousel's screen scrolls it with: to an index, to an item's id.
        /// </summary>
        public System.Windows.Input.ICommand ScrollToSnipReadCommand { get; set; }

        public System.Windows.Input.ICommand ScrollToHighlightedCommand { get; set; }

        /// <summary>
        /// The carousel shows the item at this index.
        /// </summary>
        public int CarouselIndex
        {
            // Write-only, so it can be a binding target: each CarouselIndex change from the view
            // model becomes a scroll.
            set => ScrollToIndex(value);
        }

        public CarouselView(CoreGraphics.CGRect frameRect) : base() { }
        public CarouselView() : base() { }
        public CarouselView(NSCoder coder) : base(coder) { }
        protected internal CarouselView(System.IntPtr handle) : base(handle) { }
        protected CarouselView(NSObjectFlag t) : base(t) { }

        public void SetupView()
        {

            // Sets CollectionView Source
            var source = new CarouselSource(this);
            // Only the data source is set here; the scroll view returned below supplies the
            // scrolling events.
            collectionView.DataSource = source;

            // Sets ScrollView Delegate
            var scrollView = collectionView.SetupScrollView();

            // Sets ScrollView Public Event
            scrollView.Scrolled += ScrollView_Scrolled;

            // Binds Data
            var set = this.CreateBindingSet<CarouselView, IContentCarouselsViewModel>();
            // OneWay, so a new TypedCarousels collection in the view model replaces the source's
            // items, and nothing flows back.
            set.Bind(source).For("ItemsSource").To(vm => vm.TypedCarousels).Mode(MvvmCross.Binding.MvxBindingMode.OneWay);
            set.Bind(btnPrev).To(x => x.MovePreviousCommand);
            set.Bind(btnNext).To(x => x.MoveNextCommand);
            // The converter inverts the flag, so CanGoPrev true gives Hidden false and the button
            // shows.
            set.Bind(btnPrev).For(v => v.Hidden).To(x => x.CanGoPrev).WithConversion(new BoolInvertionConverter());
            set.Bind(btnNext).For(v => v.Hidden).To(x => x.CanGoNext).WithConversion(new BoolInvertionConverter());
            // Bound by name because CarouselIndex has only a setter.
            set.Bind(this).For(nameof(CarouselIndex)).To(x => x.CarouselIndex);
            set.Apply();
        }

        /// <summary>
        /// Scrolls to the item at the index; an index outside the items is ignored.
        /// </summary>
        public void ScrollToIndex(int index)
        {
            // An index at or past the item count returns early; with 5 items, index 5 is ignored.
            // With no data source the lifted comparison is false, so only a negative index is
            // rejected.
            if (index < 0 || index >= collectionView.DataSource?.GetNumberofItems(collectionView, 0))
                return;
            // Items are addressed in section 0 only, and the target is centred horizontally.
            collectionView.ScrollToItems(new NSSet(NSIndexPath.FromItemSection(index, 0)), NSCollectionViewScrollPosition.CenteredHorizontally);
        }

        /// <summary>
        /// Scrolls to the item of the id.
        /// </summary>
        public void ScrollToItemWithIdentifier(string identifier)
        {
            // Items come only from a CarouselSource; any other data source gives null.
            var items = (collectionView.DataSource as CarouselSource)?.Items;
            // FindIndex gives -1 for an unknown id and null items also give -1, so ScrollToIndex
            // ignores both.
            ScrollToIndex(items?.ToList().FindIndex(item => item.Id == identifier) ?? -1);
        }

        internal void OnItemViewCreated(NSView view, nint index)
        {
            // A reused cell view comes back through here, and the check keeps it listed once.
            if (!_profileItemViews.Contains(view))
                _profileItemViews.Add(view);
            // Raised on every setup, including a repeated view, with the item's index in the
            // source.
            CellViewCreated?.Invoke(this, index);
        }

        /// <summary>
        /// Both buttons use the same test: each shows only when the second entry is set and
        /// converts to an int above 1. This sets Hidden directly, over what the CanGoPrev and
        /// CanGoNext bindings last set.
        /// </summary>
        private void ScrollView_Scrolled(object sender, Wellevia.ClientApp.Mac.Views.Base.ScrollPosition[] e)
        {
            btnNext.Hidden = !(e[1] != null && (int)e[1] > 1);
            btnPrev.Hidden = !(e[1] != null && (int)e[1] > 1);
        }

        [Outlet]
        ViewWithCommand btnNext { get; set; }

        [Outlet]
        ViewWithCommand btnPrev { get; set; }

        [Outlet]
        NSCollectionView collectionView { get; set; }

        /// <summary>
        /// Disposes each connected outlet and clears its reference, leaving outlets that are
        /// already null alone.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (btnNext != null)
            {
                btnNext.Dispose();
                btnNext = null;
            }

            if (btnPrev != null)
            {
                btnPrev.Dispose();
                btnPrev = null;
            }

            if (collectionView != null)
            {
                collectionView.Dispose();
                collectionView = null;
            }
        }


    }

    /// <summary>
    /// Feeds the carousel's collection view with content item view models and binds each
    /// CarouselCellView to its item.
    /// </summary>
    public class CarouselSource : BaseCollectionViewDataSource<IContentItemViewModel, CarouselCellView>
    {
        /// <summary>
        /// Resolved from the MvvmCross container when the source is made, so the provider must be
        /// registered by then.
        /// </summary>
        private readonly Core.Infrastructure.IDefaultImagesProvider _defaultImagesProvider = Mvx.IoCProvider.Resolve<Core.Infrastructure.IDefaultImagesProvider>();

        private readonly CarouselView _carousel;

        /// <summary>
        /// Reads the carousel's collection view outlet, so that outlet must already be connected.
        /// </summary>
        public CarouselSource(CarouselView carousel) : base(carousel.CollectionView)
        {
            _carousel = carousel;
        }

        public override void SetupView(IContentItemViewModel model, CarouselCellView view)
        {
            base.SetupView(model, view);
            // Items that are ContentItemViewModel have IsPlaying reset to false each time their
            // cell is set up.
            if (model is ContentItemViewModel scoreItemViewModel)
                scoreItemViewModel.IsPlaying = false;
            var set = view.CreateBindingSet<CarouselCellView, ContentItemViewModel>();
            // The provider's item placeholder is passed to the converter as its parameter, for the
            // image shown in place of the cover.
            set.Bind(view.Img).To(cell => cell.Cover).WithConversion(new UriToImageValueConverter(null), _defaultImagesProvider.ItemPlaceholder);
            set.Bind(view.LblTitle).To(cell => cell.Title);
            set.Bind(view.LblDescription).To(cell => cell.Sub);
            set.Bind(view.ViewCommand).To(cell => cell.SelectCommand);
            set.Apply();
            // Reports the item's index in Items to the carousel, which is -1 if the model is not
            // in the list.
            _carousel.OnItemViewCreated(view, Items.IndexOf(model));
        }
    }
}
