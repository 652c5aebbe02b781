// Stand-in for AppKit (macOS host, not available here): how a view draws its focus ring.
namespace AppKit
{
    public enum NSFocusRingType
    {
        Default = 0,
        None = 1,
    }
}
