// Stand-in for AppKit (macOS host, not available here): behaviour of a button.
namespace AppKit
{
    public enum NSButtonType
    {
        MomentaryLightButton = 0,
        PushOnPushOff = 1,
        Toggle = 2,
        Switch = 3,
        Radio = 4,
        MomentaryChange = 5,
        OnOff = 6,
        MomentaryPushIn = 7,
    }
}
