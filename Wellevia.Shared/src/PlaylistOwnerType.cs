/*
 * Playlist owner kinds: Publisher is 0, Artist is 1, User is 2 and Group is 3.
 */
namespace Wellevia.Shared
{
	public enum PlaylistOwnerType
	{
		Publisher,
		Artist,
		User,
		Group
	}
}
