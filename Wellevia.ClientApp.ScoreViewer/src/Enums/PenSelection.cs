/*
 * Annotation tools, numbered from 1, so a default value of zero names none of them.
 */
namespace Wellevia.ClientApp.ScoreViewer.Enums
{
    public enum PenSelection
    {
        Pen = 1,
        Highlighter = 2,
        Eraser = 3,
        Text = 4,
        Lasso = 5,
        Move = 6,
        PresetSymbol = 7,
        DynamicSymbol = 8
    }
}
