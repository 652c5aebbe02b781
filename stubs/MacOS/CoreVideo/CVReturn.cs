// Stand-in for CoreVideo (macOS host, not available here): CoreVideo result codes.
namespace CoreVideo
{
	public enum CVReturn
	{
		Success = 0
	}
}
