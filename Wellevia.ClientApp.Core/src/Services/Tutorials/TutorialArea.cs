/*
 * The app areas that tutorials are grouped and shown by.
 */
namespace Wellevia.ClientApp.Core.Services.Tutorials
{
    public enum TutorialArea
    {
        Discover,
        You,
        ScoreView,
        Search,
        AppFeature
    }
}
