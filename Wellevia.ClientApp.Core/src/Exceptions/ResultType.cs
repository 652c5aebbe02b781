namespace Wellevia.ClientApp.Core.Exceptions
{
    /// <summary>
    /// Kind of failure a PlatformInvokeException stands for, read from the server's status code.
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// No server reply, or a status that none of the other kinds covers.
        /// </summary>
        Other,
        Error,
        Unauthorized,
        Conflict,
        ModelInvalid,
        TooManyRequests,
        Superseded
    }
}
