namespace Wellevia.ClientApp.Core.Enums
{
    /// <summary>
    /// The system popup the navigator is showing; None while no such popup is open.
    /// </summary>
    public enum SystemPopupType
    {
        None,
        Logout
    }
}
