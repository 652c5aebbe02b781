/*
 * Selectable colour entry for binding. The constructor routes its colour through the Color setter,
 * so both Color and IsSelected change only through BaseViewModel.SetProperty.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  [DebuggerDisplay("Selected: {IsSelected,nq}")]
  public class TextColorItem : BaseViewModel
  {
    private bool _isSelected;
    private Color _color;
    
    public TextColorItem(Color color) => Color = color;

    public Color Color
    {
      get => _color;
      set => SetProperty(ref _color, value);
    }

    public bool IsSelected
    {
      set => SetProperty(ref _isSelected, value);
    }
  }
}
