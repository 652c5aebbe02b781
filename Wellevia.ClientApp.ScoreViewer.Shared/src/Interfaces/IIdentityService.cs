namespace Wellevia.ClientApp.ScoreViewer.Shared.Interfaces
{
    /// <summary>
    /// The signed-in user's id; null while no user is known.
    /// </summary>
    public interface IIdentityService
    {
        int? UserId { get; }
    }
}
