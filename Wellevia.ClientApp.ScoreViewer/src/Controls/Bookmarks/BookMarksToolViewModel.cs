/*
 * Runs the bookmark toolbar for the page shown in IKdaViewState. The commands ask IBookmarkManager
 * to toggle a colored mark, a repeat start, a repeat end or a skip on that page, and any failure
 * is shown as an alert. The page-state flags are recomputed from the manager's bookmark layer when
 * the page changes, when the layer changes or when bookmarks are modified. The repeat and skip
 * commands then read those flags to choose between deleting and creating a mark.
 */
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using Wellevia.ClientApp.ScoreViewer.Exceptions;
using Wellevia.ClientApp.ScoreViewer.Helpers.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks
{
    public class BookMarksToolViewModel : BaseViewModel
    {
        private readonly IMvxLog _log;

        private readonly IBookmarkManager _bookmarkManager;
        private readonly IKdaViewState _kdaViewState;
        private bool _isRedBookMarkActive;
        private bool _isPinkBookMarkActive;
        private bool _isBlueBookMarkActive;
        private bool _isGreenBookMarkActive;
        private bool _isRepeatStartActive;
        private bool _isRepeatEndActive;
        private bool _isPageSkipped;
        private bool _isPageShown;
        private bool _isAnnotationsAvailable;
        private ICommand _addBookMarkCommand;
        private ICommand _startRepeatCommand;
        private ICommand _endRepeatCommand;
        private ICommand _skipCommand;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BookMarksToolViewModel(IBookmarkManager bookmarkManager, IKdaViewState kdaViewState)
        {
            _bookmarkManager = bookmarkManager ?? throw new ArgumentNullException(nameof(bookmarkManager));
            // Not null-checked, unlike bookmarkManager; a null view state fails with
            // NullReferenceException where its handlers are attached.
            _kdaViewState = kdaViewState;
            // Without an IoC provider, logging falls back to MvxLog.Instance.
            _log = Mvx.IoCProvider?.Resolve<IMvxLogProvider>().GetLogFor<BookMarksToolViewModel>() ?? MvxLog.Instance;
            kdaViewState.CurrentPageChanged += HandleCurrentPageChange;
            kdaViewState.BookmarkLayerChanged += HandleBookmarkLayerChanged;
            // A mark added or removed changes the page's toggles at once.
            bookmarkManager.BookmarksModified += HandleBookmarkLayerChanged;
            // The load task is discarded, so its failures are not observed here. The flags stay
            // false until one of the events above triggers a refresh.
            _ = bookmarkManager.Load();
        }

        /// <summary>
        /// Each command is created on first access and cached, so bindings always get the same
        /// instance.
        /// </summary>
        public ICommand AddBookMark => _addBookMarkCommand ?? (_addBookMarkCommand = new Command<string>(OnAddBookMark));
        public ICommand StartRepeatCommand => _startRepeatCommand ?? (_startRepeatCommand = new Command(OnStartRepeat));
        public ICommand EndRepeatCommand => _endRepeatCommand ?? (_endRepeatCommand = new Command(OnEndRepeat));
        public ICommand SkipCommand => _skipCommand ?? (_skipCommand = new Command(OnSkip));
        /// <summary>
        /// Null until the manager has a bookmark layer.
        /// </summary>
        public IEnumerable<BookMark> BookMarks => _bookmarkManager.BookmarkLayer?.Bookmarks;

        /// <summary>
        /// Write-only flags. Of the colored ones, only red is set by RefreshBookmarkVisuals; the
        /// pink, blue, green and annotations setters are not called in this class.
        /// </summary>
        public bool IsRedBookMarkActive
        {
            set => SetProperty(ref _isRedBookMarkActive, value);
        }

        public bool IsAnnotationsAvailable
        {
            set => SetProperty(ref _isAnnotationsAvailable, value);
        }

        public bool IsPinkBookMarkActive
        {
            set => SetProperty(ref _isPinkBookMarkActive, value);
        }

        public bool IsBlueBookMarkActive
        {
            set => SetProperty(ref _isBlueBookMarkActive, value);
        }

        public bool IsGreenBookMarkActive
        {
            set => SetProperty(ref _isGreenBookMarkActive, value);
        }

        public bool IsRepeatStartActive
        {
            set => SetProperty(ref _isRepeatStartActive, value);
        }

        public bool IsRepeatEndActive
        {
            set => SetProperty(ref _isRepeatEndActive, value);
        }

        public bool IsPageSkipped
        {
            set => SetProperty(ref _isPageSkipped, value);
        }

        /// <summary>
        /// Kept as the inverse of IsPageSkipped by RefreshBookmarkVisuals.
        /// </summary>
        public bool IsPageShown
        {
            get => _isPageShown;
            private set => SetProperty(ref _isPageShown, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void OnAddBookMark(string color)
        {
            try
            {
                // The manager decides whether this adds or removes the mark of that color.
                await _bookmarkManager.Toggle(_kdaViewState.CurrentPage, color);

            }
            catch (ScoreDatasourceException e)
            {
                _ = KdaViewerAlerts.ShowCreateBookMarkFailed(e);
            }
            catch (Exception e)
            {
                _ = KdaViewerAlerts.ShowCreateBookMarkFailed(new ScoreDatasourceException(e.Message));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void OnStartRepeat()
        {
            var page = _kdaViewState.CurrentPage;
            try
            {
                // A repeat start on the current page is deleted, otherwise one is created. The
                // decision uses the flag from the last refresh, not a fresh lookup.
                await (_isRepeatStartActive
                    ? _bookmarkManager.DeleteBookMarkByPage(page, BookMarkType.RepeatStart)
                    : _bookmarkManager.RepeatStart(page));
            }
            catch (ScoreDatasourceException e)
            {
                _ = KdaViewerAlerts.ShowCreateRepeatFailed(e);
            }
            catch (Exception e)
            {
                _ = KdaViewerAlerts.ShowCreateRepeatFailed(new ScoreDatasourceException(e.Message));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void OnEndRepeat()
        {
            var page = _kdaViewState.CurrentPage;
            try
            {
                // Same pattern as OnStartRepeat, applied to the repeat-end mark.
                await (_isRepeatEndActive
                    ? _bookmarkManager.DeleteBookMarkByPage(page, BookMarkType.RepeatEnd)
                    : _bookmarkManager.RepeatEnd(page));
            }
            catch (ScoreDatasourceException e)
            {
                _ = KdaViewerAlerts.ShowCreateRepeatFailed(e);
            }
            catch (Exception e)
            {
                _ = KdaViewerAlerts.ShowCreateRepeatFailed(new ScoreDatasourceException(e.Message));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void OnSkip()
        {
            var page = _kdaViewState.CurrentPage;
            try
            {
                // A skipped page loses its skip mark; otherwise ToggleSkip is called.
                await (_isPageSkipped
                    ? _bookmarkManager.DeleteBookMarkByPage(page, BookMarkType.Skip)
                    : _bookmarkManager.ToggleSkip(page));
            }
            catch (ScoreDatasourceException e)
            {
                // Skip failures use the repeat-failure alert.
                _ = KdaViewerAlerts.ShowCreateRepeatFailed(e);
            }
            catch (Exception e)
            {
                _ = KdaViewerAlerts.ShowCreateRepeatFailed(new ScoreDatasourceException(e.Message));
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleCurrentPageChange(object sender, CurrentPageChangedEventArgs e)
        {
            RefreshBookmarkVisuals(e.CurrentPage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshBookmarkVisuals(int page)
        {
            IsRedBookMarkActive = _bookmarkManager.BookmarkLayer?.Bookmarks
                          .Any(bm => bm.BookMarkType.CompareTo(BookMarkType.BookMark) == 0 &&
                                bm.PageNumber == page) == true;

            IsRepeatStartActive = _bookmarkManager.BookmarkLayer?.Bookmarks
                           .Any(bm => bm.BookMarkType.CompareTo(BookMarkType.RepeatStart) == 0 &&
                                 bm.PageNumber == page) == true;

            IsRepeatEndActive = _bookmarkManager.BookmarkLayer?.Bookmarks
                          .Any(bm => bm.BookMarkType.CompareTo(BookMarkType.RepeatEnd) == 0 &&
                                bm.PageNumber == page) == true;

            IsPageSkipped = _bookmarkManager.BookmarkLayer?.Bookmarks
                                 .Any(bm => bm.BookMarkType.CompareTo(BookMarkType.Skip) == 0 &&
                                       bm.PageNumber == page) == true;

            // Reads _isPageSkipped, so this line must stay after the IsPageSkipped assignment.
            IsPageShown = !_isPageSkipped;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleBookmarkLayerChanged(object sender, EventArgs e)
        {
            _log.Debug($"{GetType().Name} HandleBookmarkLayerChanged");
            RefreshBookmarkVisuals(_kdaViewState.CurrentPage);
        }
    }
}
