namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// State of the viewer's navigation bar: whether the navigation mode is on and its button
  /// checked, and which sub bar (default items or utilities) is shown.
  /// </summary>
  public class NavBarViewModel : BaseViewModel
  {
    private bool _navigationModeActive;
    private bool _navigationModeButtonChecked;
    private bool _isUtilitySubNavbarShown;

    public bool NavigationModeActive
    {
      get => _navigationModeActive;
      set => SetProperty(ref _navigationModeActive, value);
    }

    public bool NavigationModeButtonChecked
    {
      get => _navigationModeButtonChecked;
      set => SetProperty(ref _navigationModeButtonChecked, value);
    }

    public bool IsUtilitySubNavbarShown
    {
      get => _isUtilitySubNavbarShown;
      private set => SetProperty(ref _isUtilitySubNavbarShown, value);
    }

    /// <summary>
    /// How the pages are fitted while the navigation mode is on.
    /// </summary>
    public Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer.KdaRenderViewScaleType ActiveNavigationMode { get; set; }

    public void ShowDefaultSubNavbar() => IsUtilitySubNavbarShown = false;

    public void ShowUtilitySubNavbar() => IsUtilitySubNavbarShown = true;
  }
}
