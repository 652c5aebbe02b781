using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// The small pop-up on the score with which the user gives the instrument part a thumbs-up.
  /// Thumbs-up can be given once while the pop-up is open.
  /// </summary>
  public class InstrumentReactionView : ContentView
  {
    private bool _thumbUpGiven;

    public InstrumentReactionView()
    {
      var thumbUp = new Button { Text = "\U0001F44D" };
      thumbUp.Clicked += (sender, e) => _thumbUpGiven = true;
      Content = thumbUp;
      IsVisible = false;
    }

    public bool IsOpen => IsVisible;

    public bool CanThumbUp => IsOpen && !_thumbUpGiven;

    public void ShowPop()
    {
      IsVisible = true;
    }

    public void HidePop()
    {
      IsVisible = false;
    }
  }
}
