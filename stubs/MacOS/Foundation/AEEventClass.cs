// Stand-in for Foundation (macOS host, not available here): Apple event classes (four-character codes).
namespace Foundation
{
	public enum AEEventClass : uint
	{
		Internet = 0x4755524C, // 'GURL'
	}
}
