/*
 * Names the resource an upload concerns, holding a string reference to the resource and one to its
 * owner. Both are unchecked and null until set. Nothing here checks that the resource belongs to
 * that owner.
 */
using Wellevia.Shared;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts
{
    public class UploadInfoRequestModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _resourceOwnerRef;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _resourceRef;

        public string ResourceOwnerRef { [MethodImpl(MethodImplOptions.NoInlining)] get => _resourceOwnerRef; [MethodImpl(MethodImplOptions.NoInlining)] set => _resourceOwnerRef = value; }

        public string ResourceRef { [MethodImpl(MethodImplOptions.NoInlining)] get => _resourceRef; [MethodImpl(MethodImplOptions.NoInlining)] set => _resourceRef = value; }
    }
}
