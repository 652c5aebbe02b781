// Stand-in for MvvmCross (not served): arguments of the navigate and close events.
using System;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation.EventArguments
{
    public class MvxNavigateEventArgs : EventArgs, IMvxNavigateEventArgs
    {
        public MvxNavigateEventArgs(IMvxViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public IMvxViewModel ViewModel { get; }

        public bool Cancel { get; set; }
    }
}
