namespace Wellevia.ClientApp.ScoreViewer.Shared.Services
{
    /// <summary>
    /// The user id under which data shared by all users is stored.
    /// </summary>
    public static class UserIrrelevant
    {
        public const int UserId = -1;
    }
}
