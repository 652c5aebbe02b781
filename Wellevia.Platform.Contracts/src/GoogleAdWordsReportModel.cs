/*
 * Holds one report entry as three strings behind properties that only read or assign their backing
 * fields, so each value stays null until set and none is parsed.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts
{
    /// <summary>
    /// Ad-conversion report entry; all three fields are strings, so DateTime carries no format
    /// check here.
    /// </summary>
    public class GoogleAdWordsReportModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _gclid;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _event;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _dateTime;

        public string GCLID { [MethodImpl(MethodImplOptions.NoInlining)] get => _gclid; [MethodImpl(MethodImplOptions.NoInlining)] set => _gclid = value; }

        public string Event { [MethodImpl(MethodImplOptions.NoInlining)] get => _event; [MethodImpl(MethodImplOptions.NoInlining)] set => _event = value; }

        /// <summary>
        /// This string property shares its name with System.DateTime, so code added to this class
        /// that needs the type must write it fully qualified.
        /// </summary>
        public string DateTime { [MethodImpl(MethodImplOptions.NoInlining)] get => _dateTime; [MethodImpl(MethodImplOptions.NoInlining)] set => _dateTime = value; }
    }
}
