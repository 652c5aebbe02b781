/*
 * Groups tutorials under an area with an Id, a Name, an AreaKey and the list of TutorialModel
 * entries it holds. Every value is stored as set, with no checks.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts
{
    [SuppressMessage("Microsoft.Design", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "DTO")]
    public class TutorialAreaModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _name;

        /// <summary>
        /// Tutorials is the stored list itself and null until set; nothing here checks that each
        /// tutorial's TutorialAreaRef matches this area's Id or AreaKey.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<TutorialModel> _tutorials;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _areaKey;

        public string Id { [MethodImpl(MethodImplOptions.NoInlining)] get => _id; [MethodImpl(MethodImplOptions.NoInlining)] set => _id = value; }
        public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get => _name; [MethodImpl(MethodImplOptions.NoInlining)] set => _name = value; }
        public List<TutorialModel> Tutorials { [MethodImpl(MethodImplOptions.NoInlining)] get => _tutorials; [MethodImpl(MethodImplOptions.NoInlining)] set => _tutorials = value; }
        public string AreaKey { [MethodImpl(MethodImplOptions.NoInlining)] get => _areaKey; [MethodImpl(MethodImplOptions.NoInlining)] set => _areaKey = value; }
    }
}
