/*
 * Lists two refresh strategies; Set is the zero default value.
 */
namespace Wellevia.ClientApp.ScoreViewer.KdaViewer.Models
{
    public enum KdaObservableCollectionRefreshStrategy
    {
        Set,
        Replace
    }
}
