// Stand-in for AppKit (macOS host, not available here): behaviour of a button.
namespace AppKit
{
    public enum NSButtonType
    {
        PushOnPushOff = 1,
        Toggle = 2,
        Switch = 3,
        Radio = 4,
        OnOff = 6,
        MomentaryPushIn = 7,
    }
}
