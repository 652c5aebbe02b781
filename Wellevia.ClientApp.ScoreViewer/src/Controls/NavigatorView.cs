using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// The navigator pane of the viewer with the autoplay settings (advance, duration, count-in,
  /// jump repeats, page turning effect), share, and the navigation hints.
  /// </summary>
  public class NavigatorView : ContentView
  {
    private readonly NavigationHintOverlay _hintOverlay = new NavigationHintOverlay();
    private readonly Switch _jumpRepeat = new Switch();
    private readonly ScrollView _scrollView;

    public NavigatorView()
    {
      _jumpRepeat.Toggled += (sender, e) => AutoPlayAdvanceJumpRepeatCommand?.Execute(e.Value);
      _scrollView = new ScrollView { Content = new StackLayout { Children = { _jumpRepeat } } };
      Content = new Grid { Children = { _scrollView, _hintOverlay } };
    }

    public ICommand AutoPlayAdvanceCommand { get; set; }
    public ICommand AutoPlayAdvanceSettingsCommand { get; set; }
    public ICommand AutoPlayAdvanceDurationCommand { get; set; }
    public ICommand AutoPlayAdvanceCountInActivatedCommand { get; set; }
    public ICommand AutoPlayAdvanceJumpRepeatCommand { get; set; }
    public ICommand AutoPlayAdvancePageTurningEffectCommand { get; set; }
    public ICommand ShareCommand { get; set; }

    /// <summary>
    /// The tool bar of the multi purpose tool, in the navigator.
    /// </summary>
    public View MultipurposeToolbar { get; } = new StackLayout { Orientation = StackOrientation.Horizontal };

    public bool GestureFeedbackVisible
    {
      get => _hintOverlay.IsVisible;
      set => _hintOverlay.IsVisible = value;
    }

    public bool IsClosed { get; set; }

    /// <summary>
    /// While set, taps on the navigator are not handled by it.
    /// </summary>
    public bool PreventingNavigatorHandling
    {
      get => InputTransparent;
      set => InputTransparent = value;
    }

    public bool JumpRepeatChecked
    {
      get => _jumpRepeat.IsToggled;
      set => _jumpRepeat.IsToggled = value;
    }

    public bool JumpRepeatVisible
    {
      get => _jumpRepeat.IsVisible;
      set => _jumpRepeat.IsVisible = value;
    }

    public bool LockScroll
    {
      get => !_scrollView.IsEnabled;
      set => _scrollView.IsEnabled = !value;
    }

    public IEnumerable<View> GetChildren()
    {
      yield return _scrollView;
      yield return _hintOverlay;
    }
  }
}
