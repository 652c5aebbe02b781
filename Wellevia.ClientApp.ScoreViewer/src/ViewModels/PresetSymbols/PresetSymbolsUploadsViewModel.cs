/*
 * Holds the Uploads tab, whose list grows only through Upload from settings items that callers
 * hand in; nothing is loaded from a server here. Reselection and visual-type changes do nothing on
 * this tab. GetMySymbols and Refresh only turn off load-more and end the initial-loading state.
 */
using Wellevia.ClientApp.ScoreViewer.Exceptions;
using Wellevia.ClientApp.ScoreViewer.Messages.PresetTool;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbol;
using MvvmCross.Commands;
using MvvmCross.Presenters.Hints;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.Shared;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols
{
    public class PresetSymbolsUploadsViewModel : BasePresetSymbolViewModel
    {
        /// <summary>
        /// This tab makes no reselection, and menu changes leave it untouched.
        /// </summary>
        protected override void ReselectLastChosenPresetSymbol() { }

        public override void ChangePresetSymbolVisualType(PresetSymbolChangeType changeType, object changeValue) { }

        public PresetSymbolsUploadsViewModel(Wellevia.ClientApp.Core.Services.IPresetSymbolService presetSymbolService)
            : base(presetSymbolService, MvvmCross.Mvx.IoCProvider.Resolve<Wellevia.ClientApp.Core.Services.IPresetSymbolsSettingsService>(), MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.Logging.IMvxLog>())
        {
        }

        protected override Wellevia.ClientApp.Core.Models.PresetSymbolTab FilterType => Wellevia.ClientApp.Core.Models.PresetSymbolTab.Uploads;

        /// <summary>
        /// The symbols the user uploaded in this session.
        /// </summary>
        public Wellevia.ClientApp.Core.ViewModels.MvxObservableCollectionEx<IPresetSymbolCollectionItemViewModel> PresetSymbols { get; } = new Wellevia.ClientApp.Core.ViewModels.MvxObservableCollectionEx<IPresetSymbolCollectionItemViewModel>();

        public LoadMoreFlag MoreFlag { get; } = new LoadMoreFlag();

        /// <summary>
        /// True until the list was loaded once.
        /// </summary>
        public bool IsInitialLoading { get; private set; } = true;

        /// <summary>
        /// An uploaded symbol joins the list.
        /// </summary>
        public System.Threading.Tasks.Task Upload(PresetToolWindowSettings item)
        {
            // An id that is already listed is skipped, so uploading the same item twice adds one
            // entry. For example, items a and b plus an upload of a still leaves two.
            if (System.Linq.Enumerable.All(PresetSymbols, symbol => symbol.Id != item.Id))
                PresetSymbols.Add(CreatePresetSymbol(new Wellevia.Platform.Contracts.Profiles.PresetSymbolModel { Id = item.Id, SvgPath = item.SvgPath, IsFeatured = item.IsFeatured }));
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Lists the uploaded symbols; offline nothing more can be had, so the list stays as it is.
        /// </summary>
        public System.Threading.Tasks.Task GetMySymbols(bool isInternetAvailable, bool isInitialLoading)
        {
            // Neither argument is read; the list is left as Upload built it.
            MoreFlag.IsEnabled = false;
            IsInitialLoading = false;
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Passes online and not-initial, which gives the same result as any other arguments would.
        /// </summary>
        public System.Threading.Tasks.Task Refresh() => GetMySymbols(true, false);
    }
}
