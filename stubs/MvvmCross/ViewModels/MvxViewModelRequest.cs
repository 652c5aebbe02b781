// Stand-in for MvvmCross (not served): what the presenter is asked to show.
using System;

namespace MvvmCross.ViewModels
{
    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(IMvxViewModel viewModelInstance)
        {
            ViewModelInstance = viewModelInstance;
            ViewModelType = viewModelInstance.GetType();
        }

        public Type ViewModelType { get; }

        /// <summary>The prepared view model that the view binds to.</summary>
        public IMvxViewModel ViewModelInstance { get; }
    }
}
