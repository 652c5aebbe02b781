/*
 * Carries references to a user, a user file and an asset, plus the URI of a temporary file, as a
 * message shape. All four values are strings stored without checks.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts
{
    public class UserFileQueueMessage
    {
        private string _userRef;
        private string _userFileRef;
        private string _assetRef;
        /// <summary>
        /// Kept as a string rather than System.Uri, so its format is not validated when the message
        /// is built.
        /// </summary>
        private string _temporaryFileUri;
        public string UserRef { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._userRef; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._userRef = value; } }

        public string UserFileRef { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._userFileRef; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._userFileRef = value; } }

        public string AssetRef { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._assetRef; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._assetRef = value; } }

        public string TemporaryFileUri { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._temporaryFileUri; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._temporaryFileUri = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserFileQueueMessage()
        {
        }
    }
}
