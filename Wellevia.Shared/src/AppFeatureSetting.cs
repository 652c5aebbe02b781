/*
 * Client app features, numbered 0 for Activity through 6 for Playlist.
 */
namespace Wellevia.Shared
{
	public enum AppFeatureSetting
	{
		Activity,
		Library,
		Uploads,
		Offline,
		ScoreViewerNavigator,
		ScoreViewerStoreOffline,
		Playlist
	}
}
