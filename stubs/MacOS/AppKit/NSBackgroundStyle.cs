// Stand-in for AppKit (macOS host, not available here): background a cell draws on.
namespace AppKit
{
    public enum NSBackgroundStyle
    {
        Normal = 0,
        Light = 0,
        Emphasized = 1,
        Dark = 1,
    }
}
