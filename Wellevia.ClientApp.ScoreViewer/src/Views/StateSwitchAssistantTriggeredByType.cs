namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// What opened the help overlay of the score page.
    /// </summary>
    public enum StateSwitchAssistantTriggeredByType
    {
        StateSwitchAssistantTriggeredFromNavigator,
        StateSwitchAssistantTriggeredFromDynamicSymbols
    }
}
