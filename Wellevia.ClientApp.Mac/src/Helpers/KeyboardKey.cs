/*
 * Names key codes, with separate main-keyboard and numeric-keypad codes for add and subtract.
 */
namespace Wellevia.ClientApp.Mac.Helpers
{
    public enum KeyboardKey
    {
        Add = 24,
        AddNumPad = 69,

        Subtract = 27,
        SubtractNumPad = 78,

        Z = 6,
        Escape = 53,

        Delete = 51,
        ForwardDelete = 117,
    }
}
