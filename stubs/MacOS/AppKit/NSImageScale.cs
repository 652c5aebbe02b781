// Stand-in for AppKit (macOS host, not available here): how an image view scales its image.
namespace AppKit
{
    public enum NSImageScale
    {
        ProportionallyDown = 0,
        AxesIndependently = 1,
        None = 2,
        ProportionallyUpOrDown = 3,
    }
}
