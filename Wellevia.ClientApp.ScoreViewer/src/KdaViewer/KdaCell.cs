/*
 * A list cell that shows one score page's thumbnail and sizes itself to the screen width while
 * keeping the page's proportions. Screen info and score context come from the MvvmCross container
 * and the thumbnail provider from a static property, all at construction. When the binding context
 * changes, the cell subscribes to the new page model and sets its height. When the cell appears,
 * it asks the provider for the thumbnail and reads the bytes off the UI thread. If no image is
 * ready yet, it waits for the provider's ThumbnailAvailable event. All cells share one placeholder
 * image.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using KdaViewer.Models;
using MvvmCross;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace KdaViewer
{
    public class KdaCell : ViewCell
    {
        /// <summary>
        /// Shared by every cell and created on first read; the lock object guards that first
        /// creation.
        /// </summary>
        private static ImageSource _loading;
        private static object _syncRoot = new object();

        private readonly IScreenInfo _screenInfo;
        private readonly IScoreContext _scoreContext;
        private IThumbnailProvider _thumbnailProvider;

        public KdaCell()
        {
            _screenInfo = Mvx.IoCProvider.Resolve<IScreenInfo>();
            _thumbnailProvider = Wellevia.ClientApp.ScoreViewer.KdaViewer.IocExtensions.ThumbnailProvider;
            _scoreContext = Mvx.IoCProvider.Resolve<IScoreContext>();
            // The cell's view: the page's thumbnail, found by its name.
            var thumbnail = new Image { Aspect = Aspect.AspectFit };
            View = new ContentView { Content = thumbnail };
            // The view is built in code, not XAML, so the cell makes its own name scope;
            // FindByName can only find the image because it is registered here.
            var names = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(View, names);
            ((Xamarin.Forms.Internals.INameScope)names).RegisterName("PageThumbnail", thumbnail);
        }

        public PageModel PageModel => (PageModel)BindingContext;

        private static ImageSource LoadingPlaceholder
        {
            get
            {
                // Fast path with no lock once the image exists; the second check inside the lock
                // means two threads arriving together create it only once.
                if (_loading != null)
                {
                    return _loading;
                }

                lock (_syncRoot)
                {
                    if (_loading == null)
                    {
                        _loading = ImageSource.FromResource("KdaViewer.Resources.loading_placeholder.png");
                    }
                }

                return _loading;
            }
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // Sizes the cell as soon as the list adds it, reading the page model bound at that
            // point.
            UpdateCellHeight();
        }

        public void UpdateCellHeight()
        {
            var viewPort = _screenInfo.Width;
            // The page height is scaled by screen width over page width, so the page keeps its
            // aspect ratio at full screen width.
            var height = PageModel.Height * (viewPort / PageModel.Width);

            // An unchanged height leaves the view alone and triggers no refresh or re-measure.
            if (height != View.HeightRequest)
            {
                var proportionalView = new RelativeLayout();
                View.HeightRequest = height;

                for (var i = 0; i < proportionalView.Children.Count; i++)
                {
                    var child = proportionalView.Children[i];
                    proportionalView.Children.Insert(i, child);

                    // Each child's width and height are tied to its requested size times the
                    // page's ScaleX and ScaleY.
                    var widthConstraint = Constraint.RelativeToParent(p =>
                    {
                        return (child.WidthRequest * PageModel.ScaleX);
                    });

                    var heightConstraint = Constraint.RelativeToParent(p =>
                    {
                        return (child.HeightRequest * PageModel.ScaleY);
                    });
                    RelativeLayout.SetWidthConstraint(child, widthConstraint);
                    RelativeLayout.SetHeightConstraint(child, heightConstraint);
                }
                RefreshContent();
            }
        }

        public void RedrawBookmarkLayer()
        {
            // Does nothing unless the cell's view is an SKBookmarkView.
            if (View is SKBookmarkView skBookmarkView)
            {
                skBookmarkView.DrawBookmarkLayer();
            }
        }

        public async void SetThumbnail(PageModel pageModel)
        {
            if (pageModel.ImageUrlThumbnail == null)
            {
                return;
            }

            Stream imgStream = null;

            // The provider is keyed by page id, a pair of token id and resource id, and the
            // thumbnail URL; a null result leaves the image as it is.
            var thumbnailModel = _thumbnailProvider.GetThumbnail(pageModel.PageId,
                new Tuple<string, string>(pageModel.TokenId, _scoreContext.ResourceId), pageModel.ImageUrlThumbnail);

            if (thumbnailModel != null)
            {
                Func<Stream> imgStreamFunction = () =>
                {
                    // Gives no stream while the provider is still loading, or when both the page
                    // id and the URL differ from the returned model's. Because of the
                    // null-conditional checks, a null id or URL never counts as different.
                    if ((pageModel.PageId?.Equals(thumbnailModel.PageModel.PageId) == false &&
                         pageModel.ImageUrlThumbnail?.Equals(thumbnailModel.PageModel.ImageUrlThumbnail) == false) ||
                        _thumbnailProvider.IsLoading)
                    {
                        imgStream = null;
                        return imgStream;
                    }

                    // Missing bytes give a null stream; otherwise the bytes are wrapped and
                    // rewound so the image reads from the first byte.
                    imgStream = thumbnailModel.ThumbnailData == null ? null : new MemoryStream(thumbnailModel.ThumbnailData);

                    if (imgStream != null && imgStream.CanSeek)
                    {
                        imgStream.Seek(0, SeekOrigin.Begin);
                    }

                    return imgStream;
                };

                var thumbImage = View.FindByName<Image>("PageThumbnail");

                if (thumbImage != null)
                {
                    // Builds the stream on a worker thread; the code after the await sets the
                    // image source and the blank flag.
                    imgStream = await Task.Run(() =>
                    {
                        var stream = imgStreamFunction();
                        return stream;
                    });

                    if (imgStream != null)
                    {
                        // The factory returns this same stream object on every call.
                        thumbImage.Source = ImageSource.FromStream(() => imgStream);
                        PageModel.IsBlankPage = false;
                    }
                    else
                    {
                        // With no stream yet, the cell waits for the provider's event, once
                        // however often it appears, and marks the page as blank.
                        _thumbnailProvider.ThumbnailAvailable -= OnThumbnailAvailable;
                        _thumbnailProvider.ThumbnailAvailable += OnThumbnailAvailable;

                        PageModel.IsBlankPage = true;
                    }
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            SetThumbnail(PageModel);
        }

        /// <summary>
        /// Subscribes to the new page model before sizing, because UpdateCellHeight reads
        /// PageModel.
        /// A cell the list lets go of has no page model: nothing to subscribe to or size.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            var content = PageModel;
            if (content == null)
            {
                base.OnBindingContextChanged();
                return;
            }
            content.PropertyChanged += item_PropertyChanged;

            UpdateCellHeight();

            base.OnBindingContextChanged();
        }

        private void LayoutChanged(object sender, System.EventArgs e)
        {
            RefreshContent();
        }

        private void RefreshContent()
        {
            if (BindingContext != null)
            {
                // Forces a bookmark redraw only when the view is a bookmark view with a binding
                // context. ForceUpdateSize then makes the list re-measure the row for its new
                // height.
                if ((View as SKBookmarkView)?.BindingContext != null)
                {
                    var sKBookmarkView = (View as SKBookmarkView);
                    sKBookmarkView.ForceUpdate();
                }
                if (View.BindingContext != null)
                {
                    ForceUpdateSize();
                }
            }
        }

        private void OnThumbnailAvailable(object sender, Wellevia.ClientApp.ScoreViewer.Models.ThumbnailModel e)
        {
            try
            {
                // Unlike SetThumbnail, this factory makes a new stream on every call, so the image
                // can read the bytes again.
                Func<Stream> imgStreamFunction = () => e.ThumbnailData == null ? null : new MemoryStream(e.ThumbnailData);

                // The event fires for every page, so only a match on both page id and thumbnail
                // URL is used; a page without a thumbnail URL never matches.
                if (PageModel.PageId.Equals(e.PageModel.PageId) &&
                    PageModel.ImageUrlThumbnail?.Equals(e.PageModel.ImageUrlThumbnail) == true)
                {
                    var thumbImage = View.FindByName<Image>("PageThumbnail");
                    if (thumbImage != null)
                    {
                        thumbImage.Source = ImageSource.FromStream(imgStreamFunction);
                        PageModel.IsBlankPage = false;
                        // The handler unsubscribes only after a match with the image found, so the
                        // cell keeps listening until its own thumbnail arrives.
                        _thumbnailProvider.ThumbnailAvailable -= OnThumbnailAvailable;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"ViewCell OnThumbnailAvailable Pageid {PageModel.PageId}");
                System.Diagnostics.Debug.WriteLine(ex);
            }
        }

        private void OnBookmarksUpdated(object sender, System.EventArgs e)
        {
            try
            {
                var bookmarkView = View.FindByName<SKBookmarkView>("BookmarkView");

                if (bookmarkView?.BindingContext is PageModel pageModel)
                {
                    // Bookmarks reload only when the named bookmark view is bound to a page model
                    // that is active.
                    if (pageModel.IsActive)
                    {
                        bookmarkView.ReloadBookmarks();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("ViewCell OnBookmarksUpdated");
                System.Diagnostics.Debug.WriteLine(ex);
            }
        }

        private void SetWatermarkVisibility()
        {
            var watermark = View.FindByName<Label>("Watermark");

            if (watermark != null)
            {
                // Hides the watermark on skipped pages. It is shown again, on the main thread,
                // only for a page that is not skipped and whose watermark is hidden and not fully
                // opaque.
                if (PageModel.IsSkippedPage && watermark.IsVisible)
                {
                    watermark.IsVisible = false;
                }
                else if (!PageModel.IsSkippedPage && !watermark.IsVisible && watermark.Opacity < 1)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        watermark.IsVisible = true;
                    });
                }
            }
        }

        void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }
}
