using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// The annotation palette; it is shown while its position is Upper. While LockScroll is set the
  /// palette's tools do not scroll.
  /// </summary>
  public class PaletteView : ContentView
  {
    public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(AnnotationPalette), typeof(PaletteView), AnnotationPalette.Closed,
      propertyChanged: (bindable, oldValue, newValue) => ((PaletteView) bindable).Content?.SetValue(IsVisibleProperty, (AnnotationPalette) newValue == AnnotationPalette.Upper));

    public AnnotationPalette Position
    {
      get => (AnnotationPalette) GetValue(PositionProperty);
      set => SetValue(PositionProperty, value);
    }

    /// <summary>A closed palette takes no room, so it takes no clicks from the score below the top bar.</summary>
    protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint) =>
      Position == AnnotationPalette.Upper ? base.OnMeasure(widthConstraint, heightConstraint) : new SizeRequest();

    public bool LockScroll
    {
      get => Content is ScrollView scrollView && !scrollView.IsEnabled;
      set
      {
        if (Content is ScrollView scrollView)
          scrollView.IsEnabled = !value;
      }
    }
  }
}
