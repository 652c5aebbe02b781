using Wellevia.ClientApp.ScoreViewer.Data.Services;
using Wellevia.ClientApp.ScoreViewer.Exceptions;
using Wellevia.ClientApp.ScoreViewer.Localization.Resources;
using Wellevia.ClientApp.ScoreViewer.Messages.PresetTool;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbol;
using MvvmCross.Commands;
using MvvmCross.Presenters.Hints;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.Shared;
using Wellevia.Shared.Messages.Enums;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols
{
    /// <summary>
    /// Uploaded symbols take no part in reselection or visual-type changes; both overrides do
    /// nothing.
    /// </summary>
    public class PresetSymbolsUploadsViewModel : BasePresetSymbolViewModel
    {
        protected override void ReselectLastChosenPresetSymbol() { }

        public override void ChangePresetSymbolVisualType(PresetSymbolChangeType changeType, object changeValue) { }
    }
}
