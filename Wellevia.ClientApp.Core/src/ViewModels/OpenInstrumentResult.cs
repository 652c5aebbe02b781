using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;

namespace Wellevia.ClientApp.Core.ViewModels
{
  /// <summary>
  /// The parameterless form means failure with no link; a link implies success.
  /// </summary>
  public class OpenInstrumentResult
  {
    public OpenInstrumentResult()
    {
      IsSuccessful = false;
    }

    public OpenInstrumentResult(NavLink link)
    {
      IsSuccessful = true;
      Link = link;
    }

    public bool IsSuccessful { get; private set; }

    public NavLink Link { get; private set; }

    /// <summary>
    /// The settings the linked score opens with, where the result gives them.
    /// </summary>
    public KdaSettings KdaSettings { get; set; }
  }
}
