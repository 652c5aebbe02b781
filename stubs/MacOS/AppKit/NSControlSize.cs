// Stand-in for AppKit (macOS host, not available here): size class of a control.
namespace AppKit
{
    public enum NSControlSize
    {
        Regular = 0,
        Small = 1,
        Large = 3,
    }
}
