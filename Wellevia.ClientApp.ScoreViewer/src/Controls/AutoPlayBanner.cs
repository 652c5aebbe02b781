using System;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// Banner shown while autoplay turns the pages, with a button for the next page and the jump
  /// repeat switch.
  /// </summary>
  public class AutoPlayBanner : ContentView
  {
    private readonly Switch _jumpRepeat = new Switch();

    public AutoPlayBanner()
    {
      var next = new Button { Text = "Next" };
      next.Clicked += (sender, e) => AutoPlayBannerNextTapped?.Invoke(this, EventArgs.Empty);
      Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { next, _jumpRepeat } };
      IsVisible = false;
    }

    public event EventHandler AutoPlayBannerNextTapped;

    public bool JumpRepeatChecked
    {
      get => _jumpRepeat.IsToggled;
      set => _jumpRepeat.IsToggled = value;
    }

    public async void FadeShow()
    {
      Opacity = 0;
      IsVisible = true;
      await this.FadeTo(1, 250);
    }

    public async void FadeHide()
    {
      await this.FadeTo(0, 250);
      IsVisible = false;
    }

    /// <summary>
    /// Shows the banner at once, without fading.
    /// </summary>
    public void TriggerShow()
    {
      Opacity = 1;
      IsVisible = true;
    }

    public void TriggerHide()
    {
      IsVisible = false;
    }
  }
}
