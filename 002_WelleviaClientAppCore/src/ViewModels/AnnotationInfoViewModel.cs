using System;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Dialogs;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
  /// <summary>
  /// List item for one annotation; the user link supplies the API root and the colour query value
  /// for the thumbnail.
  /// </summary>
  public class AnnotationInfoViewModel : BaseItemViewModel
  {
    private readonly UserLink _userLink;
    private readonly Func<AnnotationModel, Task>  _navigateHandler;

    private AnnotationModel _item;

    public AnnotationInfoViewModel(AnnotationModel item, Func<AnnotationModel, Task> navigateHandler, UserLink userLink)
    {
      _navigateHandler = navigateHandler;
      _userLink = userLink;
      PreviewCommand = new MvxAsyncCommand(Command.FromAsync(Preview));
      Options.Style = StripGenericItemOptionsStyle.None;
      _item = item;
    }

    public AnnotationModel Annotation => _item;

    public string Cover => $"{_userLink.ApiRoot}/annotations/{_item.Id}/thumbnail?color={_userLink.AuthorizationValue}";

    public string Title => _item.Name;

    public string Author => _item.Annotator.Username;

    public string Artist => $"Artist: {_item.Artist}";

    /// <summary>
    /// Assumes at least one instrument layer: with zero layers this falls through to "Multiple
    /// instruments".
    /// </summary>
    public string LayerName =>
      _item.InstrumentLayers.Count == 1 ? _item.InstrumentLayers[0].InstrumentLayer : "Multiple instruments";

    public string EditedInfo
    {
      get
      {
        string result;
        // Age since last edit picks the unit: up to 1 day in hours, up to 30 days in days, beyond
        // that in 30-day months, so 90 days shows as 3 months.
        var val = DateTimeOffset.UtcNow - _item.LastModified;
        if (val.TotalDays <= 1)
        {
          result = $"{val.TotalHours.FormatAsHours()} ago";
        }
        else
        {
          if (val.TotalDays <= 30)
          {
            result = $"{val.TotalDays.FormatAsDays()} ago";
          }
          else result = $"{(val.TotalDays / 30).FormatAsMonths()} ago";
        }

        return result;
      }
    }

    private async Task Preview()
    {
      // A null handler makes the preview command do nothing.
      if (_navigateHandler != null)
      {
        await _navigateHandler(_item);
      }
    }
  }
}
