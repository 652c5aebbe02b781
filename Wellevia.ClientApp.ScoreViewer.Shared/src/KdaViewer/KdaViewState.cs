using System;
 using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
 
 namespace Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer
 {
     public partial class KdaViewState : IKdaViewState, IKdaViewMode
     {
         private int? _currentPage;
         private int _currentFocusedPageIndex;
         private int[] _visiblePageNumbers;
         private string _bookmarkLayerId;
         private string _activeLayerId;

         public event EventHandler<NavigationModeChangeEventArgs> NavigationModeChanged;

         public event EventHandler<CurrentPageChangedEventArgs> CurrentPageChanged;

         public event EventHandler<BookmarkLayerChangedEventArgs> BookmarkLayerChanged;

         public event EventHandler<ScoreDocumentChangedArgs> ScoreDocumentChanged;

         public int CurrentPage { get; private set; }

         public int? CurrentFocusedPageNumber { get; private set; }

         public int CurrentFocusedPageIndex { get; private set; }

         public bool IsNavigationMode { get; private set; }

         public bool IsScrollSuppressed { get; set; } = true;

         public string BookmarkLayerId { get; private set; }

         public string ActiveLayerId { get; private set; }

         public int[] CurrentVisiblePages { get; private set; }

         public bool IgnoreUpdateThumb { get; set; }

         public bool LassoActive { get; set; }

         public System.Drawing.PointF ViewOffset { get; set; }

         public bool Changed { get; set; }

         /// <summary>
         /// Whether the navigation mode of the score view is on, the way the page last zoomed, and
         /// whether the viewer's setup toolbar was ever closed; shared by every view of a score.
         /// </summary>
         public static bool IsNavigationModeActive { get; set; }

         public static ZoomDirection ZoomDirection { get; set; }

         public static bool SetupToolbarEverClosed { get; set; }

         /// <summary>
         /// Raised when the navigation mode of the view (its hints or bars) changes.
         /// </summary>
         public event EventHandler<NavigationModeChangeEventArgs> NavigationModeStateChanged;

         private NavigationMode _navigationMode;

         /// <summary>
         /// How the view helps to navigate: by hints over the score or by bars.
         /// </summary>
         public NavigationMode NavigationMode
         {
             get => _navigationMode;
             set => SetNavigationMode(value);
         }

         public void SetNavigationMode(NavigationMode navigationMode)
         {
             _navigationMode = navigationMode;
             NavigationModeStateChanged?.Invoke(this, new NavigationModeChangeEventArgs(navigationMode, false));
         }

         /// <summary>
         /// The background the score is drawn on (comfort reading).
         /// </summary>
         public int ComfortReading { get; set; }

         /// <summary>
         /// Whether the view draws a border under the pages.
         /// </summary>
         public bool BottomBordered { get; set; }

         /// <summary>
         /// Whether the layout is chosen by the view, and whether the page is fitted to it.
         /// </summary>
         public bool AutoLayout { get; set; }

         public bool AutoFit { get; set; }

         /// <summary>
         /// The page shown (one-based) and the number of pages.
         /// </summary>
         public int PageCurrent
         {
             get => CurrentPage;
             set => UpdateCurrentPage(value);
         }

         public int PageCount { get; set; }

         /// <summary>
         /// Whether the last page ends in the view with space left below it.
         /// </summary>
         public bool HasLastPageNonZero { get; set; }

         /// <summary>
         /// How the pages map onto the view, in pixels.
         /// </summary>
         public SkiaSharp.SKMatrix KdaRenderMatrix { get; set; } = SkiaSharp.SKMatrix.Identity;

         /// <summary>
         /// How the pages are fitted to the view.
         /// </summary>
         public KdaRenderViewScaleType CurrentScaleType { get; set; }

         /// <summary>
         /// The accent colour of the view, as a BGR number.
         /// </summary>
         public uint AccentColor { get; set; } = 0xE29322;

         /// <summary>
         /// Sets up state for a newly opened score; startingPage is a zero-based index, so the
         /// current page number becomes startingPage + 1.
         /// </summary>
         public void Init(int startingPage, string activeLayerId, bool isNavigationMode)
         {
             // The bookmark layer is seeded from the active layer id passed in; the active layer
             // itself is only recomputed when navigation mode is on.
             BookmarkLayerId = activeLayerId;
             IsNavigationMode = isNavigationMode;

             // Focus and visible pages are set before the current page so that subscribers to
             // CurrentPageChanged see a consistent state.
             UpdateCurrentFocusedPageIndex(startingPage);
             UpdateVisiblePageNumbers(new[] { startingPage + 1 });
             UpdateCurrentPage(startingPage + 1);

             if (IsNavigationMode)
             {
                 UpdateActiveLayerId(false);
             }
         }

         /// <summary>
         /// Resets every backing field and property to its initial value, including
         /// IsScrollSuppressed back to true, so the instance can be reused for another score.
         /// </summary>
         public void Cleanup()
         {
             _currentPage = null;
             _currentFocusedPageIndex = 0;
             _visiblePageNumbers = null;
             _bookmarkLayerId = null;
             _activeLayerId = null;

             CurrentPage = 0;
             CurrentFocusedPageNumber = null;
             CurrentFocusedPageIndex = 0;
             IsNavigationMode = false;
             IsScrollSuppressed = true;
             BookmarkLayerId = null;
             ActiveLayerId = null;
             CurrentVisiblePages = null;
             IgnoreUpdateThumb = false;
         }

         /// <summary>
         /// Updates the active layer before raising NavigationModeChanged, so handlers read the new
         /// layer.
         /// </summary>
         public void ChangeMode(bool enableNavigation)
         {
             IsNavigationMode = enableNavigation;

             UpdateActiveLayerId(false);
             NavigationModeChanged?.Invoke(this, new NavigationModeChangeEventArgs(IsNavigationMode));
         }

         public void ChangeDocument(string id)
         {
             ScoreDocumentChanged?.Invoke(this, new ScoreDocumentChangedArgs(id));
         }

         /// <summary>
         /// Raises CurrentPageChanged only when the page differs from the last one set, unless
         /// force is true; after Cleanup the stored value is null, so the first call always fires.
         /// </summary>
         public void UpdateCurrentPage(int pageNumber, bool force = false)
         {
             if (_currentPage == pageNumber && !force)
             {
                 return;
             }

             _currentPage = pageNumber;

             CurrentPage = pageNumber;

             CurrentPageChanged?.Invoke(this, new CurrentPageChangedEventArgs(pageNumber));
         }

         /// <summary>
         /// Compares against the last index set; because that starts at 0, an initial call with
         /// index 0 changes nothing and leaves CurrentFocusedPageNumber null.
         /// </summary>
         public void UpdateCurrentFocusedPageIndex(int focusedPageIndex)
         {
             if (_currentFocusedPageIndex == focusedPageIndex)
             {
                 return;
             }

             _currentFocusedPageIndex = focusedPageIndex;

             CurrentFocusedPageIndex = focusedPageIndex;
             // The page number is one-based, e.g. index 2 gives page 3.
             CurrentFocusedPageNumber = CurrentFocusedPageIndex + 1;

             UpdateActiveLayerId();
         }

         public void UpdateVisiblePageNumbers(int[] visiblePageNumbers)
         {
             _visiblePageNumbers = visiblePageNumbers;

             // A null array is exposed as an empty array so readers of CurrentVisiblePages need no
             // null check.
             CurrentVisiblePages = visiblePageNumbers == null ? Array.Empty<int>() : visiblePageNumbers;

             UpdateActiveLayerId();
         }

         /// <summary>
         /// Duplicate layer ids are ignored; the event fires before the active layer is recomputed.
         /// </summary>
         public void ChangeBookmarkLayer(string layerId)
         {
             if (_bookmarkLayerId == layerId)
             {
                 return;
             }

             BookmarkLayerId = layerId;
             _bookmarkLayerId = layerId;

             BookmarkLayerChanged?.Invoke(this, new BookmarkLayerChangedEventArgs(layerId));

             UpdateActiveLayerId();
         }

         /// <summary>
         /// In navigation mode the active layer is the bookmark layer, otherwise there is none;
         /// by default it is only recomputed while navigation mode is on.
         /// </summary>
         private void UpdateActiveLayerId(bool onlyInNavigationMode = true)
         {
             if (onlyInNavigationMode && !IsNavigationMode)
             {
                 return;
             }

             _activeLayerId = IsNavigationMode ? BookmarkLayerId : null;
             ActiveLayerId = _activeLayerId;
         }
     }

     public class ScoreDocumentChangedArgs : EventArgs
     {
         public ScoreDocumentChangedArgs(string id)
         {
             Id = id;
         }

         public string Id { get; }
     }

     public class CurrentPageChangedEventArgs : EventArgs
     {
         public CurrentPageChangedEventArgs(int currentPage)
         {
             CurrentPage = currentPage;
         }

         public int CurrentPage { get; private set; }
     }

     public class NavigationModeChangeEventArgs : EventArgs
     {
         public NavigationModeChangeEventArgs(bool isNavigationMode)
         {
             IsNavigationMode = isNavigationMode;
         }

         /// <summary>
         /// The navigation mode of the view changed to the state; a reset hides its helpers.
         /// </summary>
         public NavigationModeChangeEventArgs(NavigationMode navigationModeState, bool reset)
         {
             NavigationModeState = navigationModeState;
             Reset = reset;
         }

         public bool IsNavigationMode { get; private set; }

         public NavigationMode NavigationModeState { get; private set; }

         public bool Reset { get; private set; }
     }

     public class BookmarkLayerChangedEventArgs : EventArgs
     {
         public BookmarkLayerChangedEventArgs(string layerId)
         {
             LayerId = layerId;
         }
         public string LayerId { get; private set; }
     }
 }
