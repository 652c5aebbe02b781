using System;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Dialogs;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Search;
using ILibraryService = Wellevia.ClientApp.Core.Services.Library.ILibraryService;

namespace Wellevia.ClientApp.Core.ViewModels
{
  public class ArtistInfoViewModel : BaseItemViewModel, ISearchItemViewModel
  {
    private int _followers;
    private string _role;
    private AssetModel _coverImage;

    /// <summary>
    /// The library service argument is not used; only this overload sets the follower count, the
    /// others show 0.
    /// </summary>
    public ArtistInfoViewModel(ArtistModel item, Func<NavLink, Task> navigateHandler, ILibraryService libraryService)
    {
      Populate(item.Id, item.Name, item.ImageThumbnail, navigateHandler);
      _followers = item.FollowersCount;
      _coverImage = item.ImageThumbnail;
      UpdateOptions();
    }

    public ArtistInfoViewModel(ArtistProfileSearchViewModel item, Func<NavLink, Task> navigateHandler)
    {
      Populate(item.Id, item.Name, item.ImageThumbnail, navigateHandler);
      _coverImage = item.ImageThumbnail;
      UpdateOptions();
    }

    public ArtistInfoViewModel(ArtistProfileSearchViewModel item, Func<NavLink, Task> navigateHandler, ILibraryService libraryService)
    {
      Populate(item.Id, item.Name, item.ImageThumbnail, navigateHandler);
      _coverImage = item.ImageThumbnail;
      UpdateOptions();
    }

    public string Name { get; private set; }

    public string Followers => $"{_followers} {Strings.Label_Followers}";

    /// <summary>
    /// Needs a cover image; a null thumbnail throws when the cover is read.
    /// </summary>
    public string Cover => $"{Link.ApiRoot}/profiles/libraryartists/{_coverImage.Id}?color={Link.AuthorizationValue}";

    public SearchItemType ItemType => SearchItemType.Artist;

    private void Populate(string id, string name, AssetModel coverImage, Func<NavLink, Task> navigateHandler)
    {
      Name = name;
      _coverImage = coverImage;
      // The preview always navigates to the artist page by id through the supplied handler.
      PreviewCommand = new MvxAsyncCommand(Command.FromAsync(() => navigateHandler(new ArtistNavLink(id))));
    }
  }
}
