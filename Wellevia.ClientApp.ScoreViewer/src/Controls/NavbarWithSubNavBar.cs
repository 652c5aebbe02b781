using System.ComponentModel;
using Wellevia.ClientApp.ScoreViewer.Controls.DynamicSymbols;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// The navigation bar with its sub bar, which shows the default items or the utilities as the
  /// view model says, the back button and the dynamic symbols picker.
  /// </summary>
  public class NavbarWithSubNavBar : ContentView
  {
    private readonly NavBarViewModel _viewModel;
    private readonly NavDefaultViewItemCollection _defaultItems = new NavDefaultViewItemCollection();
    private readonly StackLayout _utilityItems = new StackLayout { Orientation = StackOrientation.Horizontal };
    private bool _shownForDynamicSymbols;

    public NavbarWithSubNavBar(NavBarViewModel viewModel)
    {
      _viewModel = viewModel;
      BackButton = new Button { Text = "Back", IsVisible = false };
      // The native menu tells no size (its nib is absent): its rows (the colours, the symbol strip with its arrows, the size slider) get a height here.
      DynamicSymbols = new DynamicSymbolsView { IsVisible = false, HeightRequest = 110 };
      // The bar shows while its dynamic symbols menu is open, and hides again as the menu closes when it showed for it.
      DynamicSymbols.PropertyChanged += (sender, e) =>
      {
        if (e.PropertyName == nameof(IsVisible) && (DynamicSymbols.IsVisible ? !IsVisible : _shownForDynamicSymbols))
          IsVisible = _shownForDynamicSymbols = DynamicSymbols.IsVisible;
      };
      NavDefaultView = new NavDefaultView(_defaultItems, _utilityItems);
      _viewModel.PropertyChanged += ViewModelPropertyChanged;
      Content = new StackLayout { Children = { BackButton, NavDefaultView, DynamicSymbols } };
    }

    public Button BackButton { get; }

    public DynamicSymbolsView DynamicSymbols { get; }

    public NavDefaultView NavDefaultView { get; }

    private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(NavBarViewModel.IsUtilitySubNavbarShown))
        NavDefaultView.BringToFront(_viewModel.IsUtilitySubNavbarShown ? (View) _utilityItems : _defaultItems);
    }
  }
}
