// Stand-in for Foundation (macOS host, not available here): Apple event ids (four-character codes).
namespace Foundation
{
	public enum AEEventID : uint
	{
		GetUrl = 0x4755524C, // 'GURL'
		QuitApplication = 0x71756974, // 'quit'
	}
}
