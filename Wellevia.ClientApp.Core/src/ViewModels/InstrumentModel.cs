/*
 * Represents one instrument the user can pick. It holds a title, a source, an icon tag and a
 * generated id, plus a selection flag that raises change notifications. Its two commands pass the
 * instance to select and edit callbacks supplied by the caller.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.ViewModels
{
  public class InstrumentModel : MvxNotifyPropertyChanged
  {
    private bool _isSelected;
    private UserInstrumentModel _options;

    public InstrumentModel(string title, string source)
      : this(null, null, title, source, string.Empty)
    {

    }

    public InstrumentModel(Func<InstrumentModel, Task> selectInstrument, Func<InstrumentModel, Task> editDetails,
      string title, string source,
      string iconTag)
    {
      SelectInstrumentCommand = new MvxAsyncCommand(async () => await selectInstrument(this));
      EditDetailsCommand = new MvxAsyncCommand(async () => await editDetails(this));
      // Each new instance gets a fresh Guid, so two instruments with the same title still differ
      // by Id.
      Id = Guid.NewGuid();
      Title = title;
      Source = source;
      IconTag = iconTag;
    }

    /// <summary>
    /// The copy keeps the same Id and commands, and those commands still pass the original
    /// instance, not the copy. IsSelected and Options are not copied.
    /// </summary>
    public InstrumentModel(InstrumentModel origin)
    {
      SelectInstrumentCommand = origin.SelectInstrumentCommand;
      EditDetailsCommand = origin.EditDetailsCommand;
      Id = origin.Id;
      Title = origin.Title;
      Source = origin.Source;
      IconTag = origin.IconTag;
    }

    public string Title { get; set; }

    public Guid Id { get; set; }

    public string Source { get; set; }

    public IMvxCommand EditDetailsCommand { get; set; }

    public IMvxCommand SelectInstrumentCommand { get; set; }

    /// <summary>
    /// Unlike IsSelected, setting Options raises no change notification.
    /// </summary>
    public UserInstrumentModel Options
    {
      get => _options;
      set
      {
        _options = value;
      }
    }

    public bool IsSelected
    {
      get => _isSelected;
      set => SetProperty(ref _isSelected, value);
    }

    public string IconTag { get; private set; }
  }
}
