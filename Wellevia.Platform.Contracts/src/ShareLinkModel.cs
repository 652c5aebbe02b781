/*
 * Wraps one share link as a plain string with no format check; it is null until set.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts
{
    public class ShareLinkModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _link;

        public string Link { [MethodImpl(MethodImplOptions.NoInlining)] get => _link; [MethodImpl(MethodImplOptions.NoInlining)] set => _link = value; }
    }
}
