/*
 * Undo casts to -1 and Do to 1; default zero names neither.
 */
namespace Wellevia.ClientApp.ScoreViewer.UndoRedo
{
    public enum HistoryAction
    {
        Undo = -1,
        Do = 1
    }
}
