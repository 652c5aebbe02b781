using Foundation;
using AppKit;
using AVFoundation;

using MvvmCross.Commands;
using MvvmCross.Platforms.Mac.Views;
using MvvmCross.ViewModels;
using MvvmCross.Platforms.Mac.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;

using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Search;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Views.Base;
using AppKit;
using AVFoundation;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Presenters.Attributes;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.ScoreViewer.Controls;
using Wellevia.ClientApp.Core.Models.MyLibrary;

namespace Wellevia.ClientApp.Mac
{
    public partial class LibraryViewController
    {
    }
}
