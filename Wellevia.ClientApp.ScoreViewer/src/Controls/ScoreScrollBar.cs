using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// The thumb of the score's scroll bar; the platform renderer draws it as a rounded bar in
  /// BarColor.
  /// </summary>
  public class ScoreScrollBar : ContentView
  {
    public static readonly BindableProperty BarColorProperty = BindableProperty.Create(nameof(BarColor), typeof(Color), typeof(ScoreScrollBar), Color.Gray);

    public Color BarColor
    {
      get => (Color) GetValue(BarColorProperty);
      set => SetValue(BarColorProperty, value);
    }
  }
}
