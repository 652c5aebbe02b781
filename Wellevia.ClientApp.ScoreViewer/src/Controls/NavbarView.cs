using System;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// The top bar of the viewer: the navigator button (one for the viewer, one for the navigation
  /// mode), the navigation mode and annotation mode buttons, the pages (thumbnails) button and the
  /// offline button. Every button also raises NavbarButtonTappedEvent.
  /// </summary>
  public class NavbarView : ContentView
  {
    private readonly NavButton _navButton = new NavButton("Navigator");
    private readonly NavButton _navButtonInNavigationMode = new NavButton("Navigator") { IsVisible = false };
    private readonly Button _saveOfflineButton = new Button();

    public NavbarView()
    {
      var navigationModeButton = new Button { Text = "Navigation" };
      navigationModeButton.Clicked += (sender, e) =>
      {
        NavbarButtonTappedEvent?.Invoke(this, e);
        NavigationModeTappedEvent?.Invoke(this, e);
        _navButton.IsVisible = false;
        _navButtonInNavigationMode.IsVisible = true;
      };
      var annotationModeButton = new Button { Text = "Annotate" };
      annotationModeButton.Clicked += (sender, e) =>
      {
        NavbarButtonTappedEvent?.Invoke(this, e);
        AnnotationModeTappedEvent?.Invoke(this, e);
        _navButton.IsVisible = true;
        _navButtonInNavigationMode.IsVisible = false;
      };
      _saveOfflineButton.Clicked += (sender, e) => NavbarButtonTappedEvent?.Invoke(this, e);
      var pagesButton = new Button { Text = "Pages" };
      pagesButton.Clicked += (sender, e) =>
      {
        NavbarButtonTappedEvent?.Invoke(this, e);
        PagesTappedEvent?.Invoke(this, e);
      };
      SetSaveOfflineButtonState(false);
      Content = new StackLayout
      {
        Orientation = StackOrientation.Horizontal,
        Children = { _navButton, _navButtonInNavigationMode, navigationModeButton, annotationModeButton, pagesButton, _saveOfflineButton }
      };
    }

    public event EventHandler NavbarButtonTappedEvent;
    public event EventHandler NavigationModeTappedEvent;
    public event EventHandler AnnotationModeTappedEvent;
    /// <summary>
    /// The Pages button: the list of the score's pages opens or closes.
    /// </summary>
    public event EventHandler PagesTappedEvent;

    public Button SaveOfflineButton => _saveOfflineButton;

    public NavButton GetNavButton() => _navButton;

    public NavButton GetNavButtonInNavigationMode() => _navButtonInNavigationMode;

    /// <summary>
    /// Shows whether the score is stored for offline use.
    /// </summary>
    public void SetSaveOfflineButtonState(bool isOffline)
    {
      _saveOfflineButton.Text = isOffline ? "Stored offline" : "Store offline";
    }
  }
}
