using System.Collections.Generic;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// What a navigation within the score viewer hands on, by key (see NavConstants).
    /// </summary>
    public class NavigationParameter : Dictionary<string, object>
    {
    }
}
