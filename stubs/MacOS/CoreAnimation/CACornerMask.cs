// Stand-in for CoreAnimation (macOS host, not available here): which corners a layer rounds.
namespace CoreAnimation
{
    [System.Flags]
    public enum CACornerMask : ulong
    {
        MinXMinYCorner = 1 << 0,
        MaxXMinYCorner = 1 << 1,
        MinXMaxYCorner = 1 << 2,
        MaxXMaxYCorner = 1 << 3,
    }
}
