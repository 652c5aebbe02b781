/*
 * Supplies the Id and Name that ArtistModel inherits; both are unchecked strings that stay null
 * until set.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts
{
    public class BaseModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _name;

        public string Id { [MethodImpl(MethodImplOptions.NoInlining)] get => _id; [MethodImpl(MethodImplOptions.NoInlining)] set => _id = value; }

        public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get => _name; [MethodImpl(MethodImplOptions.NoInlining)] set => _name = value; }
    }
}
