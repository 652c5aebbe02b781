using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// Toggle for the custom overlay of the navigator; GestureFeedbackVisible shows the hint of the
  /// gestures it reacts to.
  /// </summary>
  public class CustomOverlayToggleView : ContentView
  {
    private readonly Label _gestureFeedback = new Label { Text = "Tap to open, swipe to turn pages", IsVisible = false };

    public CustomOverlayToggleView()
    {
      Content = _gestureFeedback;
    }

    public bool GestureFeedbackVisible
    {
      get => _gestureFeedback.IsVisible;
      set => _gestureFeedback.IsVisible = value;
    }
  }
}
