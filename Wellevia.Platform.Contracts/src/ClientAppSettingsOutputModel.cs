/*
 * Returns client settings as string key/value pairs with a version number, on top of the ErrorCode
 * and ErrorText it gets from OutputModel.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts
{
    /// <summary>
    /// The two analyzer rules are waived because the class is marked as a plain DTO.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "DTO")]
    [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "DTO")]
    public sealed class ClientAppSettingsOutputModel : OutputModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _version;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IDictionary<string, string> _settings;

        public int Version { [MethodImpl(MethodImplOptions.NoInlining)] get => _version; [MethodImpl(MethodImplOptions.NoInlining)] set => _version = value; }

        /// <summary>
        /// Settings hands out the stored dictionary and is null until assigned, so readers should
        /// check for null before looking up a key.
        /// </summary>
        public IDictionary<string, string> Settings { [MethodImpl(MethodImplOptions.NoInlining)] get => _settings; [MethodImpl(MethodImplOptions.NoInlining)] set => _settings = value; }
     }
}
