using Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// The tool bar of the annotation mode: undo and redo, whose availability follows UndoState, and
  /// the colour and pen size pickers it opens.
  /// </summary>
  public class AnnotationStateToolbar : ContentView
  {
    private readonly Button _undo = new Button { Text = "Undo" };
    private readonly Button _redo = new Button { Text = "Redo" };
    private readonly StackLayout _colourPickers = new StackLayout { Orientation = StackOrientation.Horizontal, IsVisible = false };
    private readonly StackLayout _penSizePickers = new StackLayout { Orientation = StackOrientation.Horizontal, IsVisible = false };
    private AnnotationToolState _undoState;

    public AnnotationStateToolbar()
    {
      Content = new StackLayout { Children = { new StackLayout { Orientation = StackOrientation.Horizontal, Children = { _undo, _redo } }, _colourPickers, _penSizePickers } };
    }

    public Button UndoButton => _undo;
    public Button RedoButton => _redo;

    public AnnotationToolState UndoState
    {
      get => _undoState;
      set
      {
        _undoState = value;
        _undo.IsEnabled = value != AnnotationToolState.NothingToUndo;
        _redo.IsEnabled = value != AnnotationToolState.NothingToRedo;
      }
    }

    /// <summary>
    /// The state when annotating starts: undo and redo available, pickers closed.
    /// </summary>
    public void StartState()
    {
      UndoState = AnnotationToolState.CanUseAnnotate;
      _colourPickers.IsVisible = false;
      _penSizePickers.IsVisible = false;
    }

    /// <summary>
    /// The state when annotating ends: nothing to undo or redo, pickers closed.
    /// </summary>
    public void EndState()
    {
      _undo.IsEnabled = false;
      _redo.IsEnabled = false;
      _colourPickers.IsVisible = false;
      _penSizePickers.IsVisible = false;
    }

    /// <summary>
    /// Opens the colour pickers, laid out in the given number of rows, unless they are open.
    /// </summary>
    public bool TryOpeningColourPicker(int rows)
    {
      if (_colourPickers.IsVisible)
        return false;
      _penSizePickers.IsVisible = false;
      _colourPickers.Orientation = rows > 1 ? StackOrientation.Vertical : StackOrientation.Horizontal;
      _colourPickers.IsVisible = true;
      return true;
    }

    /// <summary>
    /// Opens the pen size pickers, laid out in the given number of rows, unless they are open.
    /// </summary>
    public bool TryOpeningPenSizePicker(int rows)
    {
      if (_penSizePickers.IsVisible)
        return false;
      _colourPickers.IsVisible = false;
      _penSizePickers.Orientation = rows > 1 ? StackOrientation.Vertical : StackOrientation.Horizontal;
      _penSizePickers.IsVisible = true;
      return true;
    }

    public void AddColourPicker(ColourPicker picker) => _colourPickers.Children.Add(picker);
  }
}
