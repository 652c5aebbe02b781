using System;
using Wellevia.ClientApp.Mac.SimpleMessenger;

namespace Wellevia.ClientApp.Mac.Controllers
{
    /// <summary>
    /// Carries the actions of the preset symbol panel's cells to the panel that acts on them: the
    /// display (symbols placed and removed, colours chosen) and the symbol groups (a group opened).
    /// </summary>
    public class PresetSymbolNavigationController
    {
        public static readonly PresetSymbolNavigationController displayController = new PresetSymbolNavigationController();

        public static readonly PresetSymbolNavigationController symbolGroupController = new PresetSymbolNavigationController();

        /// <summary>
        /// Raised with each action the cells send.
        /// </summary>
        public event EventHandler<SymbolsActionMessage> ActionExecuted;

        public void ExecuteAction(SymbolsActionMessage message)
        {
            ActionExecuted?.Invoke(this, message);
        }
    }
}
