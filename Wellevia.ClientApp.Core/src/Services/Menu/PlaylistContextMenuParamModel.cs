/*
 * Holds the IsOwner and IsPlaylistItem flags; the constructor always overwrites their false
 * initial values.
 */
namespace Wellevia.ClientApp.Core.Services.Menu
{   
    public class PlaylistContextMenuParamModel
    {
		public PlaylistContextMenuParamModel(bool isOwner, bool isPlaylistItem)
		{
			IsOwner = isOwner;
			IsPlaylistItem = isPlaylistItem;
		}

		public bool IsOwner { get; private set; } = false;
		public bool IsPlaylistItem { get; private set; } = false;
	}
}
