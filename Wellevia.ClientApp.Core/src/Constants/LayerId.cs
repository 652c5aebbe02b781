namespace Wellevia.ClientApp.Core.Constants
{
    /// <summary>
    /// Layers a score opens on when its link names none.
    /// </summary>
    public enum LayerId
    {
        WelleviaActiveScoreLayer
    }
}
