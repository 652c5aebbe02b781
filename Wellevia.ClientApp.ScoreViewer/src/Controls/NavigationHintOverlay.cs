using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// Overlay over the score that marks the tap areas for page navigation and labels them.
  /// </summary>
  public class NavigationHintOverlay : ContentView
  {
    public static readonly BindableProperty NavigationLabelsVisibleProperty = BindableProperty.Create(nameof(NavigationLabelsVisible), typeof(bool), typeof(NavigationHintOverlay), false);
    public static readonly BindableProperty NavigationAreasVisibleProperty = BindableProperty.Create(nameof(NavigationAreasVisible), typeof(bool), typeof(NavigationHintOverlay), false);

    private bool _transitionAnimationEnabled = true;

    public bool NavigationLabelsVisible
    {
      get => (bool) GetValue(NavigationLabelsVisibleProperty);
      set => SetValue(NavigationLabelsVisibleProperty, value);
    }

    public bool NavigationAreasVisible
    {
      get => (bool) GetValue(NavigationAreasVisibleProperty);
      set => SetValue(NavigationAreasVisibleProperty, value);
    }

    /// <summary>
    /// With the animation off, the areas are hidden at once instead of fading out.
    /// </summary>
    public void EnableNavigationTransitionAnimation(bool enable)
    {
      _transitionAnimationEnabled = enable;
    }

    protected override void OnPropertyChanged(string propertyName = null)
    {
      base.OnPropertyChanged(propertyName);
      if (propertyName == nameof(NavigationAreasVisible) && !NavigationAreasVisible && _transitionAnimationEnabled)
        this.FadeTo(0, 250);
      else if (propertyName == nameof(NavigationAreasVisible))
        Opacity = NavigationAreasVisible ? 1 : 0;
    }
  }
}
