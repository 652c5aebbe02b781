using AppKit;
using CoreGraphics;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding;
using MvvmCross.Platforms.Mac.Presenters.Attributes;
using MvvmCross.Platforms.Mac.Views;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;

namespace Wellevia.ClientApp.Mac
{
    public partial class SearchSuggestionsViewController
    {
    }
}
