/*
 * Key press actions: redo, undo, delete and escape; Redo is zero.
 */
namespace Wellevia.ClientApp.ScoreViewer.TouchTracking
{
    public enum KeyPressActionType
    {
        Redo,
        Undo,
        Delete,
        Escape
    }
}
