namespace Wellevia.ClientApp.Core.Enums
{
    /// <summary>
    /// What started a sync that runs outside the background schedule.
    /// </summary>
    public enum ManualSyncTrigger
    {
        UserInitiated
    }
}
