// Stand-in for CoreVideo (macOS host, not available here): the time of a display-link frame.
namespace CoreVideo
{
	public struct CVTimeStamp
	{
		public ulong HostTime;
	}
}
