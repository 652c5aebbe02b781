namespace Wellevia.ClientApp.Core.Services.Commands
{
    /// <summary>
    /// The commands the command service runs for a link.
    /// </summary>
    public enum CommandTitle
    {
        /// <summary>
        /// Opens the linked score in the score viewer.
        /// </summary>
        Play
    }
}
