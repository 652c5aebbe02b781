using System;

namespace Wellevia.ClientApp.Core.Platform
{
    /// <summary>
    /// Tells the app's navigation what the score viewer did.
    /// </summary>
    public class NavigationMessenger
    {
        public event EventHandler ScoreUnsaved;

        public void OnScoreUnsaved() => ScoreUnsaved?.Invoke(this, EventArgs.Empty);
    }
}
