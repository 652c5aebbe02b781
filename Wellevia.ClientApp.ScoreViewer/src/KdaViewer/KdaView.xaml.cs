using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using KdaViewer.Models;
using MvvmCross;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.ClientApp.ScoreViewer.Services.Rendering;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.WelleviaEventArgs;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Point = Xamarin.Forms.Point;
using ScrollToPosition = Xamarin.Forms.ScrollToPosition;

namespace KdaViewer
{
    /// <summary>
    /// The XAML is compiled at build time, so markup errors show up when building rather than when
    /// the view loads.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class KdaView : ContentView
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public KdaView()
        {
            RenderView = new SKCanvasView();
            // The list of the score's pages shows over the canvas while it is visible.
            _listView = new KdaListView { IsVisible = false, BackgroundColor = Color.White };
            _listView.PageSelected += HandleListViewPageSelected;
            Content = new Grid { Children = { RenderView, _listView } };
            ViewModel = new KdaViewViewModel();
        }

        private readonly KdaListView _listView;

        /// <summary>
        /// A view for the navigation mode (or not). It starts where the score is read: its state
        /// holds the page in view and the auto layout of the score's shared state, which follows
        /// the view shown.
        /// </summary>
        public KdaView(bool isNavigationMode) : this()
        {
            if (Mvx.IoCProvider.TryResolve(out IKdaViewState shown))
                _viewState = new KdaViewState { PageCurrent = shown.CurrentPage, AutoLayout = (shown as KdaViewState)?.AutoLayout ?? false };
        }

        private KdaViewState _viewState;

        /// <summary>
        /// The canvas the score is rendered on.
        /// </summary>
        public SKCanvasView RenderView { get; }

        /// <summary>
        /// Where the view is: the page shown, how the pages map onto the canvas, the navigation
        /// mode. A new state shows its page.
        /// </summary>
        public KdaViewState ViewState
        {
            get => _viewState;
            set
            {
                _viewState = value;
                if (value == null)
                    return;
                ShowCurrentPage();
            }
        }

        /// <summary>
        /// Raised when the background the score is drawn on changes.
        /// </summary>
        public event EventHandler BackgroundStyleChanged;

        /// <summary>
        /// The page shown, with the canvas its annotations are drawn on.
        /// </summary>
        public KdaPageView CurrentPage { get; private set; }

        /// <summary>
        /// How many of the score's pages are skipped.
        /// </summary>
        public int SkippedPages { get; set; }

        /// <summary>
        /// The preset symbol placed by the view's tools, or null.
        /// </summary>
        public Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols.IPresetSymbolCollectionItemViewModel ActivePreset { get; set; }

        private static IScoreContext ScoreContext => Mvx.IoCProvider.TryResolve(out IScoreContext scoreContext) ? scoreContext : null;

        private IList<PageModel> Pages => ScoreContext?.Score?.Pages ?? new List<PageModel>();

        public int PageCount => Pages.Count;

        /// <summary>
        /// The page at the zero-based index was chosen: the view reports it.
        /// </summary>
        public void OnPageChanged(CurrentPageChangedEventArgs e)
        {
            var page = Pages.ElementAtOrDefault(e.CurrentPage);
            if (page != null)
                PageSelected?.Invoke(this, new KdaPageSelectedEventArgs(page));
        }

        public void MoveToNextPage()
        {
            ShowPage(NextShownPage(ViewState.PageCurrent, PagesPerLayout));
        }

        /// <summary>
        /// A turn steps by the pages the layout shows (two side by side, four in a grid).
        /// </summary>
        private static int PagesPerLayout => Mvx.IoCProvider.TryResolve(out IPageLayoutManager layout) ? layout.PagesPerLayout : 1;

        /// <summary>
        /// The pages the layout shows from the page (the page and those after it, up to the layout's count).
        /// </summary>
        private List<PageModel> LayoutPages(int pageNumber) => Pages.Skip(pageNumber - 1).Take(PagesPerLayout).ToList();

        /// <summary>
        /// The size of what the layout shows: its pages side by side or in a grid.
        /// </summary>
        private SKSize LayoutExtent(PageModel page)
        {
            var size = new SKSize(page.Width, page.Height);
            var last = Mvx.IoCProvider.Resolve<IPageLayoutManager>().GetPageOffset(LayoutPages(ViewState.PageCurrent).Count - 1, size);
            return new SKSize(last.X + page.Width, last.Y + page.Height);
        }

        /// <summary>
        /// Back one page; with jumpToRepeat, back to the start of the repeat the page ends, when
        /// there is one.
        /// </summary>
        public void MoveToPreviousPageWithAutoplayJumpToPreviousDaCSegno(bool jumpToRepeat)
        {
            var target = NextShownPage(ViewState.PageCurrent, -PagesPerLayout);
            if (jumpToRepeat && Mvx.IoCProvider.TryResolve(out Wellevia.ClientApp.ScoreViewer.KdaViewer.IBookmarkManager bookmarkManager))
            {
                var repeatStart = bookmarkManager.Bookmarks
                    .Where(bookmark => bookmark.BookMarkType == Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models.BookMarkType.RepeatStart && bookmark.PageNumber < ViewState.PageCurrent)
                    .OrderByDescending(bookmark => bookmark.PageNumber)
                    .FirstOrDefault();
                if (repeatStart != null)
                    target = repeatStart.PageNumber;
            }
            ShowPage(target);
        }

        /// <summary>
        /// Down by a third of the view (a system); past the end of the page, on to the next page.
        /// </summary>
        public void MoveToNextSystem()
        {
            var matrix = ViewState.KdaRenderMatrix;
            var page = CurrentPage?.PageModel;
            var viewHeight = RenderView.CanvasSize.Height;
            if (page == null || viewHeight <= 0)
                return;
            var pageBottom = matrix.MapPoint(0, page.Height).Y;
            if (pageBottom <= viewHeight + 1)
            {
                MoveToNextPage();
                return;
            }
            matrix.TransY -= Math.Min(viewHeight / 3, pageBottom - viewHeight);
            SetMatrix(matrix);
        }

        /// <summary>
        /// The page fills the width of the view.
        /// </summary>
        public void FitToSingleColumn()
        {
            ViewState.CurrentScaleType = Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer.KdaRenderViewScaleType.FULL_WIDTH;
            Fit();
        }

        /// <summary>
        /// The whole page shows in the view; forBorderGap leaves room for the view's border.
        /// </summary>
        public void FitAllPastPageToScreen(bool forBorderGap)
        {
            ViewState.CurrentScaleType = Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer.KdaRenderViewScaleType.SCREEN_FIT;
            ViewState.BottomBordered = forBorderGap;
            Fit();
        }

        /// <summary>
        /// Fits the page the way the state asks when it fits automatically.
        /// </summary>
        public void OnAutoFit()
        {
            if (ViewState.AutoFit)
                Fit();
        }

        /// <summary>
        /// Lays the page out again for the view's size.
        /// </summary>
        public void PerformLayoutDebounced()
        {
            ShowCurrentPage();
        }

        /// <summary>
        /// Moves the page so that the scroll bar position (0 the top, 1 the bottom) is in view.
        /// </summary>
        public void TranslateCanvasToPositionInScrollBar(double position)
        {
            var matrix = ViewState.KdaRenderMatrix;
            var page = CurrentPage?.PageModel;
            if (page == null)
                return;
            var overflow = Math.Max(0, page.Height * matrix.ScaleY - RenderView.CanvasSize.Height);
            matrix.TransY = -(float)(Math.Max(0, Math.Min(1, position)) * overflow);
            SetMatrix(matrix);
        }

        /// <summary>
        /// The zero-based index of the page in view.
        /// </summary>
        public int CalculatePageNumberBasedOnTranslation()
        {
            return Math.Max(0, ViewState.PageCurrent - 1);
        }

        /// <summary>
        /// The tap areas of the page in view join the hot spots.
        /// </summary>
        public void AddHotSpots()
        {
            var page = CurrentPage?.PageModel;
            if (page != null)
                Wellevia.ClientApp.ScoreViewer.Services.HotSpots.HotSpotContainer.Singleton.Add(page, ViewState.KdaRenderMatrix);
        }

        /// <summary>
        /// The background style changed: the score is drawn again on it.
        /// </summary>
        public void OnBackgroundStyleChanged()
        {
            BackgroundStyleChanged?.Invoke(this, EventArgs.Empty);
            RenderView.InvalidateSurface();
        }

        /// <summary>
        /// The next page in the direction that is not skipped, or the page itself at the ends.
        /// </summary>
        private int NextShownPage(int pageNumber, int step)
        {
            var candidate = pageNumber + step;
            while (candidate >= 1 && candidate <= PageCount && Pages[candidate - 1].IsSkippedPage)
                candidate += step;
            return candidate >= 1 && candidate <= PageCount ? candidate : pageNumber;
        }

        private void ShowPage(int pageNumber)
        {
            if (ViewState == null || pageNumber < 1 || pageNumber > PageCount)
                return;
            ViewState.PageCurrent = pageNumber;
            ShowCurrentPage();
        }

        /// <summary>
        /// The page of the state is shown: its data goes to the renderer, it takes the focus and
        /// is fitted to the view.
        /// </summary>
        private void ShowCurrentPage()
        {
            if (ViewState == null || PageCount == 0)
                return;
            var pageNumber = Math.Max(1, Math.Min(PageCount, ViewState.PageCurrent));
            var page = Pages[pageNumber - 1];
            ViewState.PageCount = PageCount;
            ViewState.UpdateCurrentFocusedPageIndex(pageNumber - 1);
            ViewState.UpdateVisiblePageNumbers(new[] { pageNumber });
            if (ViewState.CurrentPage != pageNumber)
                ViewState.UpdateCurrentPage(pageNumber);
            _ = ViewModel?.GoToPageAsync(pageNumber);
            // The score view's shared state (read by the annotation parts) follows the page in view.
            if (Mvx.IoCProvider.TryResolve(out IKdaViewState sharedState) && sharedState != ViewState)
            {
                sharedState.UpdateCurrentFocusedPageIndex(pageNumber - 1);
                sharedState.UpdateVisiblePageNumbers(new[] { pageNumber });
                sharedState.UpdateCurrentPage(pageNumber);
            }
            CurrentPage = new KdaPageView(page, RenderView);
            Fit();
        }

        /// <summary>
        /// The page fills the view's width, or shows whole, as the scale type asks.
        /// </summary>
        private void Fit()
        {
            var page = CurrentPage?.PageModel;
            var size = RenderView.CanvasSize.IsEmpty ? ViewSizeInPixels() : RenderView.CanvasSize;
            if (page == null || page.Width <= 0 || page.Height <= 0 || size.Width <= 0 || size.Height <= 0)
            {
                PublishPage();
                return;
            }
            var extent = LayoutExtent(page);
            var scale = ViewState.CurrentScaleType == Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer.KdaRenderViewScaleType.FULL_WIDTH
                ? size.Width / extent.Width
                : Math.Min(size.Width / extent.Width, size.Height / extent.Height);
            var left = (size.Width - extent.Width * scale) / 2;
            SetMatrix(SKMatrix.CreateScaleTranslation(scale, scale, left, 0));
        }

        private SKSize ViewSizeInPixels()
        {
            var scale = Mvx.IoCProvider.TryResolve(out Wellevia.ClientApp.ScoreViewer.Infrastructure.IScreenInfo screenInfo) && screenInfo.Scale > 0 ? screenInfo.Scale : 1;
            return new SKSize((float)(Math.Max(Width, WidthRequest) * scale), (float)(Math.Max(Height, HeightRequest) * scale));
        }

        private void SetMatrix(SKMatrix matrix)
        {
            ViewState.KdaRenderMatrix = matrix;
            ViewState.HasLastPageNonZero = CurrentPage?.PageModel != null && matrix.MapPoint(0, CurrentPage.PageModel.Height).Y < RenderView.CanvasSize.Height;
            PublishPage();
        }

        /// <summary>
        /// The renderer gets the page in view, its data and the focus, and the canvas is painted.
        /// </summary>
        private void PublishPage()
        {
            var page = CurrentPage?.PageModel;
            var scoreContext = ScoreContext;
            if (page == null || scoreContext == null)
                return;
            page.TargetRect = SKRect.Create(page.Width, page.Height);
            scoreContext.Score.TryGetPageData(page, out var data);
            var pageLayoutManager = Mvx.IoCProvider.Resolve<IPageLayoutManager>();
            var states = new List<PageModelState> { new PageModelState(page, data, data != null) };
            foreach (var next in LayoutPages(page.PageNumber).Skip(1))
            {
                next.TargetRect = SKRect.Create(next.Width, next.Height);
                states.Add(new PageModelState(next, scoreContext.Score.TryGetPageData(next, out var nextData) ? nextData : null, nextData != null));
            }
            pageLayoutManager.UpdateVisiblePageRange(states);
            var matrix = ViewState.KdaRenderMatrix;
            pageLayoutManager.RaycastAndSetFocus(matrix.MapPoint(page.Width / 2f, page.Height / 2f), matrix, SKRect.Create(RenderView.CanvasSize));
            var extent = LayoutExtent(page);
            var pageRect = matrix.MapRect(SKRect.Create(extent.Width, extent.Height));
            Mvx.IoCProvider.Resolve<IContentBoundsService>().SetContentBounds(pageRect.Left, pageRect.Top, pageRect.Right, pageRect.Bottom);
            RenderView.InvalidateSurface();
        }

        [method: MethodImpl(MethodImplOptions.NoInlining)]
        public event EventHandler<KdaPageSelectedEventArgs> PageSelected;
        [method: MethodImpl(MethodImplOptions.NoInlining)]
        public event EventHandler<ModeChangedEventArgs> NavigationModeChanged;
        [method: MethodImpl(MethodImplOptions.NoInlining)]
        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        /// <summary>
        /// Only this class can set ViewModel. Other code can read it but not replace it.
        /// </summary>
        public KdaViewViewModel ViewModel { get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set; }

        public bool IsListViewVisible
        {
            get => _listView.IsVisible;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Shown, the list holds the score's pages, the one in view selected.
                if (value)
                {
                    _listView.Init();
                    _listView.SelectedItem = Pages.ElementAtOrDefault((ViewState?.PageCurrent ?? 1) - 1);
                }
                _listView.IsVisible = value;
            }
        }
        public bool IsNavigationMode {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        /// <summary>
        /// pagesToTurn is how many pages to go back. Repeats are not respected unless the caller
        /// passes true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PreviousPage(int pagesToTurn, bool respectRepeat = false)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PreviousStartRepeat(int page)
        {
        }

        /// <summary>
        /// By default this scrolls without animation and aligns the page to the start.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ScrollToPage(int pageNumber, bool animate = false, ScrollToPosition position = ScrollToPosition.Start)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GotoFullView(int pageNumber)
        {
            IsListViewVisible = false;
            ShowPage(pageNumber);
        }

        /// <summary>
        /// Pairs with DisableScoreDownloadProgress. Callers switch progress reporting on and off
        /// through these two methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnableScoreDownloadProgress()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisableScoreDownloadProgress()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cleanup(bool disposeViews)
        {
        }

        /// <summary>
        /// Runs whenever the view receives a new size. UpdateScoreBounds takes the same width and
        /// height.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            UpdateScoreBounds(width, height);
        }

        /// <summary>
        /// Static because BindableProperty change callbacks receive the view as the sender rather
        /// than running on an instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnIsNavigationModePropertyChanged(BindableObject sender, object oldValue, object newValue)
        {
        }

        /// <summary>
        /// Receives the application idle change message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleAppIdle(AppIdleChangedMessage message)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DownloadReporting_DownloadFinished(object sender, DownloadReportModel e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DownloadReporting_DownloadInfoUpdated(object sender, DownloadReportModel e)
        {
        }

        /// <summary>
        /// Takes the view model as a parameter instead of reading the ViewModel property.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateLastProgressInfo(DownloadReportModel e, KdaViewViewModel viewModel)
        {
        }

        /// <summary>
        /// switchOn selects whether navigation mode is turned on or off.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetNavigationMode(bool switchOn)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ViewState_NavigationModeChanged(object sender, NavigationModeChangeEventArgs e)
        {
        }

        /// <summary>
        /// Receives scroll events from the list view, including the page number and content height.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleListViewScrolled(object sender, KdaListViewScrolledEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleListViewPageSelected(object sender, KdaPageSelectedEventArgs e)
        {
            GotoFullView(e.SelectedPage.PageNumber);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateScoreBounds(double width, double height)
        {
            if (width > 0 && height > 0)
                ShowCurrentPage();
        }
    }
}
