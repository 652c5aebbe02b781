/*
 * Records whether a component is available, together with a list of definition ids it excludes, on
 * top of the EntityModel base. Its three properties are write-only with empty setters, so the
 * fields keep null or false.
 */
using System.Collections.Generic;
using System.Diagnostics;

using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.Platform.Contracts.Definitions
{
    public class ComponentAvailabilityModel : EntityModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string componentId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isAvailable;

        /// <summary>
        /// The ids are plain strings, and nothing in this class checks them against DefinitionModel
        /// entries or removes duplicates.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IList<string> excludingDefinitionIds;

        public string ComponentId
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public bool IsAvailable
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public IList<string> ExcludingDefinitionIds
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }
    }
}
