/*
 * An empty model type with no members or data.
 */
namespace Wellevia.ClientApp.ScoreViewer.Models
{
    public class PresetSymbol
    {
    }
}
