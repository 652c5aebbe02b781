/*
 * Pairs a ControlSettings reference, given in the constructor and replaceable through a setter,
 * with a write-only page count. Neither value is checked for null or range.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.ScoreViewer.Controls.ScrollBarIndicator
{
  public class ScrollBarSettings
  {
    private ControlSettings _controlSettings;
    private int _pageCount;
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ScrollBarSettings(ControlSettings settings)
    {
      _controlSettings = settings;
    }

    public ControlSettings ControlSettings
    {
      set => _controlSettings = value;
    }

    public int PageCount
    {
      set => _pageCount = value;
    }
  }
}
