/*
 * Playlist visibility: Private is 0 and the default, and Public is 1.
 */
namespace Wellevia.Shared
{
	public enum PlaylistMode
	{
		Private,
		Public
	}
}
