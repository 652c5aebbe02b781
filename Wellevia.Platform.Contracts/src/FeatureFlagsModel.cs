/*
 * Pairs an Id with flag names mapped to string values; both start null, and Flags exposes the
 * concrete Dictionary so callers can change entries in place.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts
{
    public class FeatureFlagsModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<string, string> _flags;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _id;

        public Dictionary<string, string> Flags { [MethodImpl(MethodImplOptions.NoInlining)] get => _flags; [MethodImpl(MethodImplOptions.NoInlining)] set => _flags = value; }
        public string Id { [MethodImpl(MethodImplOptions.NoInlining)] get => _id; [MethodImpl(MethodImplOptions.NoInlining)] set => _id = value; }
    }
}
