/*
 * Presents one of the user's uploaded files as a list row. It exposes the file's fields and works
 * out IsProcessed and IsAvailable from the processing status and page count. It offers a preview
 * command that hands the file to a navigation handler, and a context-menu command. UpdateItem
 * swaps in an edited file and refreshes the row's bindings.
 */
using System;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
  public class UploadsInfoViewModel : BaseItemViewModel
  {
    private readonly Func<UserFileRefModel, Task> _navigateHandler;
    private UserFileRefModel _item;
    private bool _isCompleted;
    private bool _isAvailable;

    public UploadsInfoViewModel(UserFileRefModel item, Func<UserFileRefModel, Task> navigateHandler)
    {
      _navigateHandler = navigateHandler;
      PreviewCommand = new MvxAsyncCommand(Preview);
      // The row's menu renames or deletes the upload.
      ShowContextMenuCommand = new MvxAsyncCommand<object>(sender => Mvx.IoCProvider.Resolve<IDialogService>().ShowContextMenu(ContextMenu = new ContextMenuViewModel(LinkType.Uploads, ContextMenuType.Upload, this), sender));

      _item = item;
      UpdateOptions();
    }

    public IMvxAsyncCommand PreviewCommand { get; }

    public UserFileRefModel Item => _item;

    public string Id => _item.Id;

    public string Cover => _item.CoverImage?.Url;

    public string Title => _item.Title;

    public string Artist => _item.Artist;

    public string Instruments => _item.Instrument;

    /// <summary>
    /// The stored time is converted to UTC. A value that is already UTC is unchanged, and a value
    /// of unspecified kind is treated as local.
    /// </summary>
    public DateTime CreatedAt => _item.CreatedAt.ToUniversalTime();

    public string CreatedBy => "Uploaded by me";

    public bool IsProcessed
    {
      get => _isCompleted;
      set => SetProperty(ref _isCompleted, value);
    }

    public bool IsAvailable
    {
      get => _isAvailable;
      set => SetProperty(ref _isAvailable, value);
    }

    /// <summary>
    /// The row's fields are announced and its flags worked out again after the swap, so the row
    /// shows the edit.
    /// </summary>
    public void UpdateItem(UserFileRefModel userFileModel)
    {
      // No change notice is raised here for Id or Item.
      _item = userFileModel;      
      UpdateOptions();
      RaisePropertyChanged(nameof(Cover));
      RaisePropertyChanged(nameof(Instruments));
      RaisePropertyChanged(nameof(Title));
      RaisePropertyChanged(nameof(Artist));
      RaisePropertyChanged(nameof(CreatedAt));
    }

    /// <summary>
    /// An upload is available once the server has finished processing its file.
    /// </summary>
    private void UpdateOptions()
    {
      // Any status other than Completed counts as not processed.
      IsProcessed = _item.ProcessingStatus == ProcessingStatus.Completed;
      // A completed file with no pages stays unavailable: Completed with 3 pages gives true, and
      // Completed with 0 pages gives false.
      IsAvailable = IsProcessed && _item.TotalPages > 0;
    }

    private async Task Preview()
    {
      // With a null handler, previewing does nothing.
      if (_navigateHandler != null)
      {
        await _navigateHandler(_item);
      }
    }
  }
}
