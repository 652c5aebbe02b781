using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.WelleviaEventArgs;
using System.IO;
using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Xamarin.Forms;
using Point = Xamarin.Forms.Point;
using Size = Xamarin.Forms.Size;

namespace KdaViewer
{
    /// <summary>
    /// Scrolling list of score pages. It also acts as an IThumbnailProvider and reports finished
    /// thumbnails through ThumbnailAvailable.
    /// </summary>
    public class KdaListView : Xamarin.Forms.ListView, IThumbnailProvider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public KdaListView()
        {
        }     

        /// <summary>
        /// The thumbnails that came, by page id, and how many are still being fetched.
        /// </summary>
        private readonly ConcurrentDictionary<string, ThumbnailModel> _thumbnails = new ConcurrentDictionary<string, ThumbnailModel>();
        private int _loadingCount;

        /// <summary>
        /// NoInlining on the event accessors keeps each one a separate method that the JIT does not
        /// inline.
        /// </summary>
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

        /// <summary>
        /// Public, so callers outside the list can forward scroll arguments through the same path
        /// that raises Scrolled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnScrolled(KdaListViewScrolledEventArgs args)
        {
            Scrolled?.Invoke(this, args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init()
        {
        }

        /// <summary>
        /// disposeViews decides whether cleanup also disposes the views.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cleanup(bool disposeViews)
        {
        }

        /// <summary>
        /// Receives the page model whose thumbnail is wanted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void RequestThumbnailDownloading(Models.PageModel pageModel)
        {
            System.Threading.Interlocked.Increment(ref _loadingCount);
            try
            {
                using (var stream = await GetThumbnailForPage(pageModel))
                {
                    if (stream == null)
                        return;
                    var bytes = new MemoryStream();
                    await stream.CopyToAsync(bytes);
                    OnThumbnailAvailable(this, new ThumbnailModel(pageModel, bytes.ToArray()));
                }
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref _loadingCount);
            }
        }

        public bool IsLoading => _loadingCount > 0;

        public ThumbnailModel GetThumbnail(string pageId, Tuple<string, string> score, string imageUrl)
        {
            return pageId != null && _thumbnails.TryGetValue(pageId, out var thumbnail) ? thumbnail : null;
        }

        /// <summary>
        /// The thumbnail of the page from the score's data source.
        /// </summary>
        public Task<Stream> GetThumbnailForPage(Models.PageModel pageModel)
        {
            return Mvx.IoCProvider.Resolve<IScoreDatasource>().GetPage(pageModel, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBookmarksModified(object sender, EventArgs e)
        {
            BookmarksUpdated?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnThumbnailAvailable(object sender, ThumbnailModel e)
        {
            if (e.PageModel?.PageId != null)
                _thumbnails[e.PageModel.PageId] = e;
            ThumbnailAvailable?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void KdaList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void KdaListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Value_BookmarksModified(object sender, PageSkipStateChangedArgs e)
        {
            BookmarksUpdated?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ScrollToPage(int pageNumber)
        {
        }

        /// <summary>
        /// Takes a list position, while ScrollToPage takes a page number. Keep the two apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SmoothScrollTo(int position, bool animate)
        {
        }
    }
}
