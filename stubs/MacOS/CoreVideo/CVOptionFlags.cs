// Stand-in for CoreVideo (macOS host, not available here): display-link callback flags.
namespace CoreVideo
{
	public enum CVOptionFlags : ulong
	{
		None = 0
	}
}
