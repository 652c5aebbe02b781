/*
 * Kinds of pointer, mouse, swipe, trackpad and wheel actions that one handler can report.
 */
namespace Wellevia.ClientApp.ScoreViewer.TouchTracking
{
    public enum TouchActionType
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Exited,

        Cancelled,

        /// <summary>
        /// Values count on by position, so inserting or reordering members changes every later
        /// number.
        /// </summary>
        MouseScaleUp,
        MouseScaleDown,

        MouseDrag,
        MouseDragContinue,

        SwipeUp,
        SwipeDown,
        SwipeRight,
        SwipeLeft,

        LongPressReleased,

        MouseScaleEnded,
        MouseScaleStarted,
        MouseScrolledUp,
        MouseScrolledDown,

        TrackpadScrollStarted,
        TrackpadScrollChanged,

        Wheel,
        Over
    }
}
