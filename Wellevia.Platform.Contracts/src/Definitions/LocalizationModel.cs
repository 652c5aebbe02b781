/*
 * Holds a text value and a map of localized variants on the EntityModel base. Both properties are
 * write-only, and their setters store nothing.
 */
using System.Collections.Generic;
using System.Diagnostics;

using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.Platform.Contracts.Definitions
{
    public class LocalizationModel : EntityModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string value;

        /// <summary>
        /// Keys and values are both strings, and the code sets no rule for what the keys look like
        /// or whether any are present.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IDictionary<string, string> localizedValues;

        public string Value
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public IDictionary<string, string> LocalizedValues
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }
    }
}
