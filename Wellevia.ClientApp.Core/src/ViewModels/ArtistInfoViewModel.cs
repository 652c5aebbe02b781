using System;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Search;
using Wellevia.Shared;
using ILibraryService = Wellevia.ClientApp.Core.Services.Library.ILibraryService;

namespace Wellevia.ClientApp.Core.ViewModels
{
  public class ArtistInfoViewModel : BaseItemViewModel, ISearchItemViewModel
  {
    private int _followers;
    private string _role;
    private AssetModel _coverImage;

    /// <summary>
    /// Only this overload sets the follower count, the others show 0.
    /// </summary>
    public ArtistInfoViewModel(ArtistModel item, Func<NavLink, Task> navigateHandler, ILibraryService libraryService)
    {
      Populate(item.Id, item.Name, item.CoverImage, navigateHandler);
      _followers = item.Followers;
      _role = item.Role;
      _coverImage = item.CoverImage;
      IsSaved = item.IsSaved;
      UpdateOptions();
      // The row's button follows the artist, or unfollows a followed one.
      LibrarySaveToggleCommand = LibrarySaveToggle(libraryService);
    }

    public ArtistInfoViewModel(ArtistProfileSearchViewModel item, Func<NavLink, Task> navigateHandler)
    {
      Populate(item.ArtistId, item.DisplayName, item.CoverImage, navigateHandler);
      _coverImage = item.CoverImage;
      UpdateOptions();
    }

    public ArtistInfoViewModel(ArtistProfileSearchViewModel item, Func<NavLink, Task> navigateHandler, ILibraryService libraryService)
    {
      Populate(item.ArtistId, item.DisplayName, item.CoverImage, navigateHandler);
      _coverImage = item.CoverImage;
      UpdateOptions();
      // A found artist's button follows or unfollows it; the library says whether it is followed.
      LibrarySaveToggleCommand = LibrarySaveToggle(libraryService);
      libraryService.CheckIsInLibrary(Link).ContinueWith(followed => IsSaved = followed.Result, TaskScheduler.Default);
    }

    public string Name { get; private set; }

    public string Followers => $"{_followers} {AppResource.Followers}";

    /// <summary>
    /// Null when the artist has no cover image.
    /// </summary>
    public string Cover => _coverImage?.Url;

    public string Role => _role;

    public SearchItemType ItemType => SearchItemType.ArtistItem;

    private void Populate(string id, string name, AssetModel coverImage, Func<NavLink, Task> navigateHandler)
    {
      ItemId = id;
      Name = name;
      _coverImage = coverImage;
      // The preview always navigates to the artist page by id through the supplied handler.
      SelectCommand = new MvxAsyncCommand(() => navigateHandler(new ArtistNavLink(id)));
    }

    /// <summary>
    /// The item's menu options (save, share) act on the artist link.
    /// </summary>
    private void UpdateOptions()
    {
      Type = LinkType.Artist;
      Link = new LinkModel { LinkType = LinkType.Artist, ResourceRef = ItemId };
    }
  }
}
