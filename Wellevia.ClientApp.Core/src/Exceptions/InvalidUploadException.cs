using System;

namespace Wellevia.ClientApp.Core.Exceptions
{
    /// <summary>
    /// Raised when a document the user picked is not taken as an upload; carries the title and the
    /// message to show the user.
    /// </summary>
    public class InvalidUploadException : Exception
    {
        public InvalidUploadException(string title, string message)
            : base(message)
        {
            Title = title;
        }

        public string Title { get; }
    }
}
