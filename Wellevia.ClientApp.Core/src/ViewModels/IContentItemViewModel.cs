/*
 * Minimal identity of a content item: its id and its link type, both read-only.
 */
using System.Runtime.CompilerServices;

using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public interface IContentItemViewModel
    {
        string Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        LinkType Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
    }
}
