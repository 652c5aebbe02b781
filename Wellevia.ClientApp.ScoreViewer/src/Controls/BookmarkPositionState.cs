using System;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// Where the bookmark manager panel is: as dragged by the user, as drawn, and as shown by its
  /// icon. Every change raises Changed.
  /// </summary>
  public class BookmarkPositionState
  {
    private BookmarkState _dragState;
    private BookmarkState _renderState;
    private BookmarkState _iconState;

    public event EventHandler Changed;

    public BookmarkState DragState
    {
      get => _dragState;
      set { _dragState = value; Changed?.Invoke(this, EventArgs.Empty); }
    }

    public BookmarkState RenderState
    {
      get => _renderState;
      set { _renderState = value; Changed?.Invoke(this, EventArgs.Empty); }
    }

    public BookmarkState IconState
    {
      get => _iconState;
      set { _iconState = value; Changed?.Invoke(this, EventArgs.Empty); }
    }
  }
}
