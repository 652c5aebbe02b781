/*
 * Reports how preparing a score data source ended: whether it is available, whether it is in
 * navigation mode, and an optional error message.
 */
namespace Wellevia.ClientApp.Core.ViewModels
{
  public class ScoreDatasourcePrepareActionResult
  {
    public ScoreDatasourcePrepareActionResult()
    {
    }

    public ScoreDatasourcePrepareActionResult(bool isNavigationMode, bool isAvailable)
    {
      IsNavigationMode = isNavigationMode;
      IsAvailable = isAvailable;
    }

    public bool IsNavigationMode { get; set; }

    public bool IsAvailable { get; set; }

    public string ErrorMessage { get; set; }
  }
}
