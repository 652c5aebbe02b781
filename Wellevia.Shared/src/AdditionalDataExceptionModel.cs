/*
 * Extends the error payload of ExceptionModel with a string-to-string dictionary of extra details,
 * and adds no logic beyond storing it.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Wellevia.Shared
{
    public class AdditionalDataExceptionModel : ExceptionModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<string, string> _additionalData;
        public Dictionary<string, string> AdditionalData { get => _additionalData; set => _additionalData = value; }
    }
}
