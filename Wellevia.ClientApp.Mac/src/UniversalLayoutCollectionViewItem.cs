using AppKit;
using Foundation;
using MvvmCross.Platforms.Mac.Binding;
using MvvmCross.Platforms.Mac.Binding.Views;
using MvvmCross.Platforms.Mac.Views;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Extensions;

namespace Wellevia.ClientApp.Mac
{
    public partial class UniversalLayoutCollectionViewItem : MvxCollectionViewItem
    {
    }
}
