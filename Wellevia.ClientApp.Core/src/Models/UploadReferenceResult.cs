/*
 * Reports the outcome of an upload reference. On success it carries a UserFileRefModel. On failure
 * it carries an ErrorCode, and optionally an extended code and message. Because every setter is
 * private, instances cannot change once built.
 */
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.Models
{
    public class UploadReferenceResult
    {
        /// <summary>
        /// Shared failure instances, built once and returned by NotProcessed and UnknownError
        /// instead of allocating a new result each time.
        /// </summary>
        private static readonly UploadReferenceResult notprocessed = new UploadReferenceResult(ErrorCode.NotProcessed);
        private static readonly UploadReferenceResult unknown = new UploadReferenceResult(ErrorCode.Unknown);

        /// <summary>
        /// Error is not assigned here, so it keeps the enum default 0, which is NoError.
        /// </summary>
        public UploadReferenceResult(UserFileRefModel userFileRef)
        {
            UserFileRef = userFileRef;
        }

        private UploadReferenceResult(ErrorCode error)
        {
            Error = error;
        }

        /// <summary>
        /// Extended failures always report Error as Unknown, alongside the numeric code and
        /// message.
        /// </summary>
        private UploadReferenceResult(int extendedError, string errorMessage)
        {
            Error = ErrorCode.Unknown;
            ExtendedError = extendedError;
            ExtendedErrorMessage = errorMessage;
        }


        public static UploadReferenceResult NotProcessed
        {
            get { return notprocessed; }
        }

        public static UploadReferenceResult UnknownError
        {
            get { return unknown; }
        }

        public UserFileRefModel UserFileRef
        {
            private set;
            get;
        }

        public ErrorCode Error
        {
            private set;
            get;
        }

        public int ExtendedError
        {
            private set;
            get;
        }

        public string ExtendedErrorMessage
        {
            private set;
            get;
        }


        public enum ErrorCode
        {
            NoError = 0,
            NotProcessed = -1,
            Unknown = -100
        }
    }
}
