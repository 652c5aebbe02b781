/*
 * Describes a failed call to the platform, keeping the HTTP status, response body, parsed output
 * model and an error code next to the message and inner exception. The status-based constructors
 * pass through to the full one with no content and isLocal set to false. ResultType then turns the
 * status into a coarse category for callers.
 */
using System;
using System.Net;
using System.Net.Http;
using Wellevia.Platform.Contracts;

namespace Wellevia.ClientApp.Core.Exceptions
{
    public class PlatformInvokeException : Exception
    {
        #region Constructors

        public PlatformInvokeException()
        { }

        public PlatformInvokeException(string message)
            : base(message)
        { }

        public PlatformInvokeException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// The enum name becomes the message, so HttpStatusCode.NotFound gives "NotFound".
        /// </summary>
        public PlatformInvokeException(HttpStatusCode statusCode)
            : this(statusCode.ToString(), null, statusCode, null, false)
        { }

        /// <summary>
        /// The int is cast to the enum unchecked, so any number is kept, even one with no named
        /// member; null leaves StatusCode null.
        /// </summary>
        public PlatformInvokeException(int? statusCode, string message)
            : this(message, null, (HttpStatusCode?)statusCode, null, false)
        { }

        /// <summary>
        /// A failure with no server reply (no connection, timeout) is local; one with a reply keeps
        /// its status, body and the output model read from that body.
        /// </summary>
        public PlatformInvokeException(string message, Exception innerException, HttpStatusCode? statusCode, string content, bool isLocal,
            OutputModel output = null, bool showErrorNotification = false, int? errorCode = null)
            : base(message, innerException)
        {
            StatusCode = statusCode;
            Content = content;
            IsLocal = isLocal;
            Output = output;
            ShowErrorNotification = showErrorNotification;
            // An explicit errorCode wins; otherwise the output model's code is used, and the value
            // stays null when both are absent.
            ErrorCode = errorCode ?? output?.ErrorCode;
        }

        #endregion

        #region Properties

        public HttpStatusCode? StatusCode { get; }

        public string Content { get; }

        public bool IsLocal { get; }

        public OutputModel Output { get; }

        public bool ShowErrorNotification { get; }

        public int? ErrorCode { get; }

        /// <summary>
        /// The only property that can be set after construction, so a request can be attached to
        /// the exception later.
        /// </summary>
        public HttpRequestMessage RequestMessage { get; set; }

        #endregion

        /// <summary>
        /// The kind of failure, read from StatusCode; a failure without a server reply is Other.
        /// </summary>
        public ResultType ResultType
        {
            get
            {
                // Casting to int? lets a single switch handle both a null status and codes with no
                // named enum member.
                switch ((int?)StatusCode)
                {
                    case 400:
                    case 422:
                        return ResultType.ModelInvalid;
                    case 401:
                        return ResultType.Unauthorized;
                    case 409:
                        return ResultType.Conflict;
                    case 410:
                        return ResultType.Superseded;
                    case 429:
                        return ResultType.TooManyRequests;
                    // Any code of 500 or more counts as Error, such as 503; other 4xx codes like
                    // 404 or 403 fall through to Other.
                    case int code when code >= 500:
                        return ResultType.Error;
                    // Also reached when StatusCode is null, because a null int? matches no case.
                    default:
                        return ResultType.Other;
                }
            }
        }
    }
}
