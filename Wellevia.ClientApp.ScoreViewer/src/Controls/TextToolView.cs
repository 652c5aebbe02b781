using System;
using SkiaSharp;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// The text tool bar under the score: text colour palette, text size and the finish button. The
  /// platform renderer supplies the native controls and reports their changes through the
  /// Assign/Alternate/Command methods, which raise the events the score page listens to.
  /// </summary>
  public class TextToolView : View
  {
    /// <summary>
    /// The native size slider works in quarter font sizes: position 6 is size 24.
    /// </summary>
    private const int FontSizeMultiplier = 4;

    /// <summary>
    /// The font sizes a text may take: those of the palette's smallest and largest pen.
    /// </summary>
    private const double MinTextSize = 16;
    private const double MaxTextSize = 48;

    public event TypedEventHandler<TextToolView, TextSizeChangedEventArgs> TextSizeChanged;
    public event TypedEventHandler<TextToolView, TextColorChangedEventArgs> TextColorChanged;
    public event EventHandler TextEntryFinished;

    public bool IsTextColorPaletteOpen { get; private set; }

    /// <summary>
    /// Where the colour palette is shown, in page coordinates.
    /// </summary>
    public SKPoint TextColorPalettePosition { get; private set; }

    /// <summary>
    /// Where the keyboard suggestions are placed: the right edge of the text entry and the
    /// height of the tool bar.
    /// </summary>
    public Point KeyboardSuggestionsCoordinates { get; private set; }

    /// <summary>
    /// The text written now: the entry's size and colour, within the sizes a text may take.
    /// </summary>
    public TextViewModel CreateTextViewModel()
    {
      return new TextViewModel(new TextCreationModel
      {
        MinTextSize = MinTextSize,
        MaxTextSize = MaxTextSize,
        TextSize = TextEntry.TextSize,
        TextColor = TextEntry.TextColor
      });
    }

    public void CommandTextEditingFinished()
    {
      TextEntryFinished?.Invoke(this, EventArgs.Empty);
    }

    public void AssignTextColor(Color color)
    {
      IsTextColorPaletteOpen = false;
      TextColorChanged?.Invoke(this, new TextColorChangedEventArgs(color));
    }

    public void AlternateTextSizeSliderChanged(int sliderPosition)
    {
      TextSizeChanged?.Invoke(this, new TextSizeChangedEventArgs(sliderPosition * FontSizeMultiplier));
    }

    public void ShowTextColorPaletteAtPoint(SKPoint point)
    {
      TextColorPalettePosition = point;
      IsTextColorPaletteOpen = true;
    }

    public async void HideTextColorPalette(bool animate)
    {
      IsTextColorPaletteOpen = false;
      if (animate)
      {
        await this.FadeTo(0.5, 100);
        await this.FadeTo(1, 100);
      }
    }

    /// <summary>
    /// The entry of the tool bar the text is typed in.
    /// </summary>
    public Wellevia.ClientApp.ScoreViewer.Views.TextEntry TextEntry { get; } = new Wellevia.ClientApp.ScoreViewer.Views.TextEntry();

    /// <summary>
    /// The opacity of the text written, following the layer's.
    /// </summary>
    public double TextOpacity { get; private set; } = 1;

    public void TextOpacityChanged(object sender, double opacity)
    {
      TextOpacity = opacity;
      TextEntry.Opacity = opacity;
    }

    public void SetTextEntryKeyboardSuggestionsCoordinates(double rightSideTextEntryCoordinate, double bottomTextToolHeight)
    {
      KeyboardSuggestionsCoordinates = new Point(rightSideTextEntryCoordinate, bottomTextToolHeight);
    }

    /// <summary>
    /// Room kept in front of the text so that its start can be selected: half the font size.
    /// </summary>
    public double ForeSelectableAreaPadding { get; private set; }

    public void UpdateForeSelectableAreaPadding(byte fontSize)
    {
      ForeSelectableAreaPadding = fontSize / 2.0;
    }

    /// <summary>
    /// Drops every listener of the size picker; the next text entry subscribes anew.
    /// </summary>
    public void ResetBottomTextSizePickerListener()
    {
      TextSizeChanged = null;
    }

    /// <summary>
    /// The confirming pulse of the tool bar after a change.
    /// </summary>
    public async void ShowAnimation()
    {
      await this.ScaleTo(1.05, 100);
      await this.ScaleTo(1, 100);
    }
  }
}
