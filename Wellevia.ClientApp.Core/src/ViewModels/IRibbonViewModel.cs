/*
 * MvvmCross view model contract for a ribbon. It offers visibility flags for the ribbon and its
 * icon, a Refresh call, and a list of link-text entries.
 */
using System.Collections.Generic;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public interface IRibbonViewModel : IMvxViewModel
    {
        bool IsRibbonVisible { get; }

        bool IsIconVisible { get; }

        void Refresh();

        List<LinkTextModel> Source { get; }
    }
}
