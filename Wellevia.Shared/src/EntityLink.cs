/*
 * A generic pair of an id of type T and a display name; ArtistLink and PublisherLink specialise it
 * with string ids.
 */
using System.Diagnostics;

namespace Wellevia.Shared
{
    public class EntityLink<T>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private T _id;
        public T Id { get => _id; set => _id = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _name;
        public string Name { get => _name; set => _name = value; }
    }
}
