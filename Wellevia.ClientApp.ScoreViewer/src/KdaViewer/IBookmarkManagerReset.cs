/*
 * Declares one parameterless Reset method with no result.
 */
namespace Wellevia.ClientApp.ScoreViewer.KdaViewer
{
    public interface IBookmarkManagerReset
    {
        void Reset();
    }
}
