/*
 * Wraps one annotation for a list row. It exposes the annotation's cover, title, author, artist
 * and instrument text, and a relative label for when it was last edited. Its select command hands
 * the annotation to a navigation handler supplied by the caller.
 */
using System;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
  /// <summary>
  /// List item for one annotation; the user link names its author.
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
      // The command runs Preview, which forwards this row's annotation to the handler.
      SelectCommand = new MvxAsyncCommand(Preview);
      _item = item;
    }

    public AnnotationModel Annotation => _item;

    public string Cover => _item.CoverImage?.Url;

    public string Title => _item.Title;

    public string Author => _userLink?.Name;

    public string Artist => $"Artist: {_item.ArtistName}";

    /// <summary>
    /// An annotation without an instrument falls through to "Multiple instruments".
    /// </summary>
    public string LayerName =>
      _item.Instrument ?? "Multiple instruments";

    public string EditedInfo
    {
      get
      {
        string result;
        // This is the age of the last edit, measured against the current UTC time.
        var val = DateTimeOffset.UtcNow - _item.EditedAt;
        // Up to one day the age is shown in hours, up to 30 days in days, and past that in 30-day
        // months, so 45 days gives 45 / 30 = 1.5 months.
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
      // With a null handler, selecting the row does nothing.
      if (_navigateHandler != null)
      {
        await _navigateHandler(_item);
      }
    }
  }
}
