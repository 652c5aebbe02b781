// Stand-in for AVKit (macOS host, not available here): which playback controls a player view shows.
namespace AVKit
{
	public enum AVPlayerViewControlsStyle
	{
		None = 0,
		Inline = 1,
		Floating = 2,
		Default = Inline,
	}
}
