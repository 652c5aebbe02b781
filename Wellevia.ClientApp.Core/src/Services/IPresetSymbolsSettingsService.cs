using System.Threading.Tasks;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Persists the layout of the preset tool window.
    /// </summary>
    public interface IPresetSymbolsSettingsService
    {
        Task<PresetToolWindowSettings> LoadPresetToolSettings();

        /// <summary>
        /// Returns the int result of the save.
        /// </summary>
        Task<int> SavePresetToolSettings(PresetToolWindowSettings model);

        /// <summary>
        /// The tab of the preset symbol picker shown last; it is kept with the settings.
        /// </summary>
        Models.PresetSymbolTab SelectedPresetSymbolTab { set; }
    }
}
