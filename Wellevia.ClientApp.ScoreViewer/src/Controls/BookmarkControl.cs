using System;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// The bookmark manager at the bottom of the score: the bookmark tool bar, which slides in while
  /// the panel is open, above the layer that draws the bookmark markers of the pages.
  /// </summary>
  public class BookmarkControl : ContentView
  {
    private readonly RelativeLayout _bookmarkLayer = new RelativeLayout();
    private readonly Button _icon = new Button { Text = "Bookmarks", HorizontalOptions = LayoutOptions.End };
    private int? _activePage;

    public BookmarkControl()
    {
      BookmarksToolView = new BookMarksTool { IsVisible = false };
      BookmarkPositionState = new BookmarkPositionState();
      BookmarkPositionState.Changed += (sender, e) => UpdatePosition();
      _icon.Clicked += (sender, e) => BookmarkPositionState.DragState =
        BookmarkPositionState.DragState == BookmarkState.Open ? BookmarkState.Closed : BookmarkState.Open;
      Content = new StackLayout { Children = { _bookmarkLayer, _icon, BookmarksToolView } };
    }

    public BookMarksTool BookmarksToolView { get; }

    public BookmarkPositionState BookmarkPositionState { get; }

    public Guid JustSelectedBookmarkGuid { get; set; }

    /// <summary>
    /// The layer the panel was last opened on.
    /// </summary>
    public Guid OpenedLayerGuid { get; private set; }

    public bool FirstBookmarkDisplayed { get; set; }

    public bool IsIconVisible
    {
      get => _icon.IsVisible;
      set => _icon.IsVisible = value;
    }

    /// <summary>
    /// A layer opened without a bookmark chosen in it is only pending, and is dropped again.
    /// </summary>
    public bool ShouldPendingLayerBeDiscarded => JustSelectedBookmarkGuid == Guid.Empty;

    /// <summary>
    /// Closes the panel.
    /// </summary>
    public void Hide()
    {
      BookmarkPositionState.DragState = BookmarkState.Closed;
    }

    /// <summary>
    /// Closes the panel in every state and clears the page highlight.
    /// </summary>
    public void HideAll()
    {
      BookmarkPositionState.DragState = BookmarkState.Closed;
      BookmarkPositionState.RenderState = BookmarkState.Closed;
      BookmarkPositionState.IconState = BookmarkState.Closed;
      UnhighlightBookmarkLayouts();
    }

    public void HideBookmarks()
    {
      _bookmarkLayer.IsVisible = false;
    }

    public void AnimateBookmarks()
    {
      _bookmarkLayer.Opacity = 0;
      _bookmarkLayer.IsVisible = true;
      _bookmarkLayer.FadeTo(1, 250);
    }

    /// <summary>
    /// Draws the markers of the bookmarks again.
    /// </summary>
    public void ConnectBookmarks()
    {
      _bookmarkLayer.IsVisible = true;
      BookmarkHelper.DrawBookmarksLayer(_bookmarkLayer, _activePage);
    }

    /// <summary>
    /// Shows the tool bar while the panel is open or suggested open and hides it when closed.
    /// </summary>
    public void UpdatePosition()
    {
      var state = BookmarkPositionState.DragState;
      BookmarksToolView.IsVisible = state != BookmarkState.Closed;
      BookmarksToolView.Opacity = state == BookmarkState.SuggestedOpen ? 0.5 : 1;
    }

    /// <summary>
    /// The area the panel takes at the bottom of the given bounds: its height while open, none
    /// while closed.
    /// </summary>
    public Rectangle CurrentDestination(Rectangle bounds)
    {
      var height = BookmarkPositionState.DragState == BookmarkState.Closed ? 0 : Math.Max(Height, 0);
      return new Rectangle(bounds.X, bounds.Bottom - height, bounds.Width, height);
    }

    /// <summary>
    /// Opens the panel on the given layer.
    /// </summary>
    public void OpenLayer(Guid layerId)
    {
      OpenedLayerGuid = layerId;
      IsVisible = true;
      BookmarkPositionState.DragState = BookmarkState.Open;
    }

    /// <summary>
    /// Opens the layer by its id; an id that is no Guid opens none.
    /// </summary>
    public void OpenLayer(string layerId)
    {
      OpenLayer(Guid.TryParse(layerId, out var guid) ? guid : Guid.Empty);
    }

    public void HighlightActivePage(int pageNumber)
    {
      _activePage = pageNumber;
      BookmarkHelper.DrawPageBookmarks(pageNumber, _bookmarkLayer);
    }

    public void UnhighlightBookmarkLayouts()
    {
      _activePage = null;
      BookmarkHelper.DrawBookmarksLayer(_bookmarkLayer);
    }
  }
}
