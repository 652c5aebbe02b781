namespace Wellevia.ClientApp.Core.Models
{
    /// <summary>
    ///     Represents error object in errorFrame.
    /// </summary>
    public class ErrorModel
    {
        /// <summary>
        ///     Gets or sets the error message.
        /// </summary>
        /// <value>The error message.</value>
        public string ErrorMessage { get; set; }

        /// <summary>
        ///     Gets or sets the error code.
        /// </summary>
        /// <value>The error code.</value>
        public int ErrorCode { get; set; }
    }
}
