// Stand-in for AppKit (macOS host, not available here): how an image view scales its image.
namespace AppKit
{
    public enum NSImageScale
    {
        None = 2,
        ProportionallyUpOrDown = 3,
    }
}
