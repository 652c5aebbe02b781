/*
 * Wraps one definition entry as an EntityModel that holds an entry-type string and a Newtonsoft
 * JObject payload. Both properties are write-only, and their setters keep nothing.
 */
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.Platform.Contracts.Definitions
{
    public class DefinitionModel : EntityModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string entryType;

        /// <summary>
        /// Because the payload is a JObject, it stays a loose JSON tree, and this class imposes no
        /// schema on it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private JObject data;

        public string EntryType
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public JObject Data
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }
    }
}
