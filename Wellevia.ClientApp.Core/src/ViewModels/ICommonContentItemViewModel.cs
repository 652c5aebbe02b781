/*
 * Read-only display data common to content items: text metadata, a cover, a list of
 * instrumentation icons and three flags.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using MvvmCross.Commands;

using Wellevia.ClientApp.Core.Models;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public interface ICommonContentItemViewModel
    {
        /// <summary>
        /// Every member here has only a getter, so users of the interface can read these values but
        /// not set them.
        /// </summary>
        string Artist
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// An IList, so views can index it and read its Count.
        /// </summary>
        IList<InstrumentationModel> InstrumentationIcons
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        string Publisher
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        string Genre
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        string Opus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        bool HasMultiInstruments
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        string Cover
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        bool IsSaved
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        bool IsIpRestricted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
    }
}
