using System;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// The previous/next page button over the score; a tap shows its shadow in TapColor for a
  /// moment.
  /// </summary>
  public class PageNavigationButton : Frame
  {
    public PageNavigationButton()
    {
      HasShadow = false;
      BackgroundColor = Color.Transparent;
    }

    public Color TapColor { get; set; } = Color.Gray;

    public void ShowNavButtonShadow()
    {
      HasShadow = true;
      BackgroundColor = TapColor;
      Device.StartTimer(TimeSpan.FromMilliseconds(300), () =>
      {
        HasShadow = false;
        BackgroundColor = Color.Transparent;
        return false;
      });
    }
  }
}
