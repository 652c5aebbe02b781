/*
 * Refit binds each method here to one HTTP call on the user-profile service. The attribute gives
 * the verb and route, and {id} is filled from the id argument. [Body] arguments become the request
 * body, and the response is deserialized into the Task's type. Every route except GetClientInfo
 * sits under /v3/user. Most list views come as a GET with no body plus a POST that carries a
 * PageViewModel.
 */
using Wellevia.Platform.Contracts.Content;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    /// <summary>
    /// Every endpoint except GetClientInfo, GetUserProfile, GetAnnotations and GetAnnotationsPaged
    /// declares the Authorization: Bearer header. The header names only the scheme, so the token
    /// value must come from how the Refit client is configured.
    /// </summary>
    public interface IUserProfileApi
    {
        /// <summary>
        /// Route "/" resolves against the client's base address, so this is the one call outside
        /// /v3/user, and it sends no Authorization header.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/")]
        Task<ClientInfoModel> GetClientInfo();

        /// <summary>
        /// Looks up a profile by the id placed in the path, without the Authorization header.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/user/{id}")]
        Task<UserProfileModel> GetUserProfile(string id);

        /// <summary>
        /// Takes no id, so the bearer token is the only input that identifies the user, and the
        /// reply is a bare bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/user/exists")]
        [Headers("Authorization: Bearer")]
        Task<bool> CheckIfUserProfileExists();

        /// <summary>
        /// Also takes no id, so the bearer token is the only identifying input; the cancellation
        /// token lets the caller abort the request.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/user/grab")]
        [Headers("Authorization: Bearer")]
        Task<UserProfileModel> Grab(CancellationToken cancellationToken);

        /// <summary>
        /// Returns the same model type it posts, so what the server sent back is read from the
        /// result, not from the argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/user")]
        [Headers("Authorization: Bearer")]
        Task<UserProfileCreateModel> CreateUser([Body]UserProfileCreateModel model, CancellationToken cancellationToken);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Put("/v3/user")]
        [Headers("Authorization: Bearer")]
        Task<UserProfileEditModel> UpdateUser([Body]UserProfileEditModel model, CancellationToken cancellationToken);

        /// <summary>
        /// Sends the image bytes as the body of a PUT for the user id in the path and returns the
        /// resulting AssetModel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Put("/v3/user/{id}/cover")]
        [Headers("Authorization: Bearer")]
        Task<AssetModel> UpdateCoverImage(string id, [Body] byte[] cover, CancellationToken cancellationToken);

        /// <summary>
        /// GET and POST share this route. GetLibrary sends no paging options, while GetLibraryPaged
        /// posts a PageViewModel. Playlists, artists, recently played, visited playlists, shared
        /// and annotations follow the same pairing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/user/{id}/library")]
        [Headers("Authorization: Bearer")]
        Task<PagedResultModel<MusicItemModel>> GetLibrary(string id);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/user/{id}/library")]
        [Headers("Authorization: Bearer")]
        Task<PagedResultModel<MusicItemModel>> GetLibraryPaged(string id, [Body]PageViewModel viewOptions);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/user/{id}/playlists")]
        [Headers("Authorization: Bearer")]
        Task<PagedResultModel<PlaylistModel>> GetPlaylists(string id);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/user/{id}/playlists")]
        [Headers("Authorization: Bearer")]
        Task<PagedResultModel<PlaylistModel>> GetPlaylistsPaged(string id, [Body]PageViewModel viewOptions);

        /// <summary>
        /// Followed playlists and all playlists exist only in the POST form, so a PageViewModel
        /// must always be sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/user/{id}/followedplaylists")]
        [Headers("Authorization: Bearer")]
        Task<PagedResultModel<PlaylistModel>> GetFollowedPlaylistsPaged(string id, [Body]PageViewModel viewOptions);

        /// <summary>
        /// The token has no default value, so every caller must pass one, unlike
        /// GetRecentlyPlayedPaged and GetVisitedPlaylistsPaged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/user/{id}/allplaylists")]
        [Headers("Authorization: Bearer")]
        Task<PagedResultModel<PlaylistModel>> GetAllPlaylistsPaged(string id, [Body]PageViewModel viewOptions, CancellationToken token);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/user/{id}/artists")]
        [Headers("Authorization: Bearer")]
        Task<PagedResultModel<ArtistModel>> GetArtists(string id);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/user/{id}/artists")]
        [Headers("Authorization: Bearer")]
        Task<PagedResultModel<ArtistModel>> GetArtistsPaged(string id, [Body]PageViewModel viewOptions);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/user/{id}/recentlyplayed")]
        [Headers("Authorization: Bearer")]
        Task<PagedResultModel<MusicItemModel>> GetRecentlyPlayed(string id);

        /// <summary>
        /// new CancellationToken() equals CancellationToken.None, so leaving the argument out makes
        /// the request uncancellable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/user/{id}/recentlyplayed")]
        [Headers("Authorization: Bearer")]
        Task<PagedResultModel<MusicItemModel>> GetRecentlyPlayedPaged(string id, [Body]PageViewModel viewOptions, CancellationToken token = new CancellationToken());

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/user/{id}/visitedplaylists")]
        [Headers("Authorization: Bearer")]
        Task<PagedResultModel<StripItemModel>> GetVisitedPlaylists(string id);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/user/{id}/visitedplaylists")]
        [Headers("Authorization: Bearer")]
        Task<PagedResultModel<PlaylistModel>> GetVisitedPlaylistsPaged(string id, [Body]PageViewModel viewOptions, CancellationToken token = new CancellationToken());

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/user/{id}/shared")]
        [Headers("Authorization: Bearer")]
        Task<PagedResultModel<StripItemModel>> GetSharedMusic(string id);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/user/{id}/shared")]
        [Headers("Authorization: Bearer")]
        Task<PagedResultModel<StripItemModel>> GetSharedMusicPaged(string id, [Body]PageViewModel viewOptions);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/user/{id}/annotation")]
        Task<PagedResultModel<AnnotationModel>> GetAnnotations(string id);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/user/{id}/annotation")]
        Task<PagedResultModel<AnnotationModel>> GetAnnotationsPaged(string id, [Body]PageViewModel viewOptions);

        /// <summary>
        /// Posts a list of LinkModel and gets back LibraryItemRefModel entries, the same type
        /// LibraryList returns; neither call is paged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/user/library/add")]
        [Headers("Authorization: Bearer")]
        Task<System.Collections.Generic.IList<LibraryItemRefModel>> LibraryAdd([Body]System.Collections.Generic.IList<LinkModel> items);

        /// <summary>
        /// The list of links travels as the body of a DELETE request, and the reply is only a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Delete("/v3/user/library/remove")]
        [Headers("Authorization: Bearer")]
        Task<bool> LibraryRemove([Body]System.Collections.Generic.IList<LinkModel> items);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/user/library/list")]
        [Headers("Authorization: Bearer")]
        Task<System.Collections.Generic.IList<LibraryItemRefModel>> LibraryList();

        /// <summary>
        /// Follow and unfollow put the playlist id in the path, send no body, and both return a
        /// LibraryItemRefModel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/user/playlist/follow/{id}")]
        [Headers("Authorization: Bearer")]
        Task<LibraryItemRefModel> PlaylistFollow(string id);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Delete("/v3/user/playlist/unfollow/{id}")]
        [Headers("Authorization: Bearer")]
        Task<LibraryItemRefModel> PlaylistUnfollow(string id);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/user/share")]
        [Headers("Authorization: Bearer")]
        Task<LibraryItemRefModel> Accept([Body]ShareLinkModel link);

        /// <summary>
        /// Writes screenshot info for the user id in the path, while GetScreenshotInfo reads a
        /// TotalScreenshotInfoModel without any id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Put("/v3/user/{id}/screenshot")]
        [Headers("Authorization: Bearer")]
        Task<UserScreenshotInfoModel> UpdateScreenshotInfo(string id, [Body]UserScreenshotInfoModel screenshotInfo);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/user/screenshot")]
        [Headers("Authorization: Bearer")]
        Task<TotalScreenshotInfoModel> GetScreenshotInfo(CancellationToken cancellationToken);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/user/checkUserHasDependencies")]
        [Headers("Authorization: Bearer")]
        Task<UserDependenciesCheckOutputModel> CheckUserHasDependencies(CancellationToken cancellationToken);
    }
}
