/*
 * Read-only description of a content strip for views, with ViewAllCommand as its one action.
 */
using System.Runtime.CompilerServices;
using MvvmCross.Commands;

using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public interface IContentStripViewModel
    {
        string ContentStripRef
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        StripType StripType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        string Title
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// An IMvxCommand, so views bind to it and call Execute without handling the action
        /// themselves.
        /// </summary>
        IMvxCommand ViewAllCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        DiscoverArea Area
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
    }
}
