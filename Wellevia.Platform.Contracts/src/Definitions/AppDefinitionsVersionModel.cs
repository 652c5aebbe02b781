/*
 * Describes a versioned set of definitions: a hash, an app version, a list of DefinitionModel
 * entries, an update time and an update flag. Every property has only a setter, and each setter
 * ignores its value. Nothing in the class assigns the private fields, so they keep their defaults:
 * null, default(DateTime) and false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Wellevia.Platform.Contracts.Definitions
{
    public class AppDefinitionsVersionModel
    {
        /// <summary>
        /// DebuggerBrowsable(Never) hides this field from debugger variable windows, as it does
        /// every field in these models.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string hash;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string appVersion;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IList<DefinitionModel> definitions;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime updatedAt;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool hasUpdates;

        public string Hash
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public string AppVersion
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        /// <summary>
        /// Each DefinitionModel entry holds an entry type and a JObject payload, so the whole list
        /// is loose JSON grouped under one hash and app version.
        /// </summary>
        public IList<DefinitionModel> Definitions
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public DateTime UpdatedAt
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        /// <summary>
        /// The setter stores nothing, so hasUpdates stays false.
        /// </summary>
        public bool HasUpdates
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }
    }
}
