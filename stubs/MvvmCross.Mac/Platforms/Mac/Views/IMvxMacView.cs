// Stand-in for MvvmCross's Mac platform (not served): a view (controller) that shows a view model.
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Mac.Views
{
    public interface IMvxMacView : IMvxBindingContextOwner
    {
        IMvxViewModel ViewModel { get; set; }

        /// <summary>The request the presenter showed this view for.</summary>
        MvxViewModelRequest Request { get; set; }
    }
}
