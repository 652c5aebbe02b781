namespace Wellevia.ClientApp.Core.Analytics
{
    /// <summary>
    /// The signed-in user as the app reports them.
    /// </summary>
    public static class User
    {
        /// <summary>
        /// Whether the user works with the app (a score open and shown) or has left it for a while.
        /// </summary>
        public enum Activity
        {
            Active,
            Break
        }
    }
}
