/*
 * Lists a score's pages as cells and keeps PNG thumbnails of them by page id, rendering each with
 * SkiaSharp itself. Init registers the list as the IThumbnailProvider singleton, binds the score
 * context's pages and starts a thumbnail job for each page whose entry holds no data yet. Each job
 * puts a placeholder with null data in the shared dictionary, renders the page on the thread pool,
 * then replaces the entry and raises ThumbnailAvailable. _loadingCount counts running jobs for
 * IsLoading. Tapping a cell raises PageSelected, while selecting one only scrolls the list to that
 * page.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.WelleviaEventArgs;
using System.IO;
using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.ClientApp.ScoreViewer.Rendering.Renderers;
using SkiaSharp;
using Xamarin.Forms;

namespace KdaViewer
{
    public class KdaListView : Xamarin.Forms.ListView, IThumbnailProvider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public KdaListView()
        {
            // One cell a page, as high as the page is at the screen's width.
            ItemTemplate = new DataTemplate(typeof(KdaCell));
            HasUnevenRows = true;
            ItemSelected += KdaList_ItemSelected;
            ItemTapped += KdaListView_ItemTapped;
        }     

        /// <summary>
        /// The thumbnails that came, by page id, and how many are still being fetched.
        /// </summary>
        private readonly ConcurrentDictionary<string, ThumbnailModel> _thumbnails = new ConcurrentDictionary<string, ThumbnailModel>();
        /// <summary>
        /// Changed only through Interlocked, and above zero while any job is running; IsLoading
        /// reads it.
        /// </summary>
        private int _loadingCount;

        [method: MethodImpl(MethodImplOptions.NoInlining)]
        public event EventHandler<KdaListViewScrolledEventArgs> Scrolled;

        [method: MethodImpl(MethodImplOptions.NoInlining)]
        public event EventHandler<KdaPageSelectedEventArgs> PageSelected;

        [method: MethodImpl(MethodImplOptions.NoInlining)]
        public event EventHandler BookmarksUpdated;

        [method: MethodImpl(MethodImplOptions.NoInlining)]
        public event EventHandler<ThumbnailModel> ThumbnailAvailable;

        [method: MethodImpl(MethodImplOptions.NoInlining)]

        public event EventHandler<ListScrollArgs> ScrollToPositionRequested;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnScrolled(KdaListViewScrolledEventArgs args)
        {
            Scrolled?.Invoke(this, args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init()
        {
            // The cells take their thumbnails from this list; the score's pages are listed and
            // their thumbnails asked for.
            Mvx.IoCProvider.RegisterSingleton<IThumbnailProvider>(this);
            // With no score context or no score, pages is null: the list shows nothing and the
            // loop below walks an empty list instead.
            var pages = Mvx.IoCProvider.TryResolve(out IScoreContext scoreContext) ? scoreContext.Score?.Pages : null;
            ItemsSource = pages;
            foreach (var page in pages ?? new List<Models.PageModel>())
                if (GetThumbnail(page.PageId, null, page.ImageUrlThumbnail)?.ThumbnailData == null)
                    RequestThumbnailDownloading(page);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cleanup(bool disposeViews)
        {
        }

        /// <summary>
        /// Init does not wait for this, so the jobs for all pages run at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void RequestThumbnailDownloading(Models.PageModel pageModel)
        {
            // Counted before anything else, so IsLoading is true as soon as the job starts; the
            // finally block undoes it on every path, including the early return for a null stream.
            System.Threading.Interlocked.Increment(ref _loadingCount);
            // Until it comes, the page's thumbnail has no data.
            if (pageModel.PageId != null)
                _thumbnails.TryAdd(pageModel.PageId, new ThumbnailModel(pageModel, null));
            try
            {
                // The stream is null when the score holds no data for the page or its size is not
                // positive; the placeholder then keeps its null data.
                using (var stream = await GetThumbnailForPage(pageModel))
                {
                    if (stream == null)
                        return;
                    var bytes = new MemoryStream();
                    await stream.CopyToAsync(bytes);
                    // The PNG bytes are copied out and handed on, and OnThumbnailAvailable
                    // overwrites the placeholder with them.
                    OnThumbnailAvailable(this, new ThumbnailModel(pageModel, bytes.ToArray()));
                }
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref _loadingCount);
            }
        }

        public bool IsLoading => _loadingCount > 0;

        /// <summary>
        /// Looks up by page id only, since score and imageUrl are not used. A null id or an unknown
        /// page gives null, and a page whose job is still running gives a model with null data.
        /// </summary>
        public ThumbnailModel GetThumbnail(string pageId, Tuple<string, string> score, string imageUrl)
        {
            return pageId != null && _thumbnails.TryGetValue(pageId, out var thumbnail) ? thumbnail : null;
        }

        /// <summary>
        /// The thumbnail of the page: the page's data that the viewer holds, drawn by the score
        /// renderer on white, ThumbnailWidth wide, as a PNG. Null while the viewer holds no data
        /// for the page.
        /// </summary>
        public Task<Stream> GetThumbnailForPage(Models.PageModel pageModel)
        {
            // The score is resolved on the calling thread, before the work moves to the thread
            // pool.
            var score = Mvx.IoCProvider.TryResolve(out IScoreContext scoreContext) ? scoreContext.Score : null;
            return Task.Run(() =>
            {
                // Returns null for a missing score, a page with no data, or a width or height that
                // is not positive, which would otherwise give a zero or infinite scale.
                if (score == null || !score.TryGetPageData(pageModel, out var data) || pageModel.Width <= 0 || pageModel.Height <= 0)
                    return null;
                // Example: a page 1000 wide and 1414 high gives a scale of 0.2 and a 200 by 283
                // bitmap, because 1414 × 0.2 = 282.8 is rounded up.
                var scale = ThumbnailWidth / (float)pageModel.Width;
                using var bitmap = new SKBitmap(ThumbnailWidth, (int)Math.Ceiling(pageModel.Height * scale));
                using var canvas = new SKCanvas(bitmap);
                canvas.Clear(SKColors.White);
                // The page is drawn at the same scale, so it spans the bitmap's width.
                new KdaRenderer().Render(canvas, new PageModelState(pageModel, data, true), new SkiaRenderingOptions { CanvasScaleFactor = scale });
                using var png = bitmap.Encode(SKEncodedImageFormat.Png, 100);
                // The bytes are copied into a new MemoryStream, so the returned stream outlives
                // the encoded data, bitmap and canvas that are disposed here.
                return (Stream)new MemoryStream(png.ToArray());
            });
        }

        /// <summary>
        /// The width of a page's thumbnail, in pixels.
        /// </summary>
        public const int ThumbnailWidth = 200;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBookmarksModified(object sender, EventArgs e)
        {
            BookmarksUpdated?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnThumbnailAvailable(object sender, ThumbnailModel e)
        {
            // A page with no id is still announced, but it is not stored, so GetThumbnail cannot
            // find it.
            if (e.PageModel?.PageId != null)
                _thumbnails[e.PageModel.PageId] = e;
            ThumbnailAvailable?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void KdaList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Selecting a page only scrolls the list to it; opening the page happens on a tap,
            // through PageSelected.
            if (e.SelectedItem is Models.PageModel page)
                ScrollToPage(page.PageNumber);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void KdaListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item is Models.PageModel page)
                PageSelected?.Invoke(this, new KdaPageSelectedEventArgs(page));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Value_BookmarksModified(object sender, PageSkipStateChangedArgs e)
        {
            BookmarksUpdated?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ScrollToPage(int pageNumber)
        {
            // The first item with the page number wins. Nothing happens when ItemsSource is not a
            // PageModel sequence or holds no such page.
            var page = (ItemsSource as IEnumerable<Models.PageModel>)?.FirstOrDefault(item => item.PageNumber == pageNumber);
            if (page != null)
                ScrollTo(page, ScrollToPosition.MakeVisible, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SmoothScrollTo(int position, bool animate)
        {
        }
    }
}
