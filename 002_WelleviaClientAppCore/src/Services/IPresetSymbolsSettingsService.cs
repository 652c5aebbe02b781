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
    }
}
