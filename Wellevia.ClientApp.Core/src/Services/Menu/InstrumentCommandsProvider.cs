/*
 * Runs an instrument's menu commands by passing them to the shared commands, and keeps the
 * instrument link model given to the constructor.
 */
using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public class InstrumentCommandsProvider : CommonCommandsProvider
    {
        private readonly InstrumentLinkModel _instrumentLinkModel;

        public InstrumentCommandsProvider(object param) : base()
        {
            // A param of any other type leaves the field null.
            _instrumentLinkModel = param as InstrumentLinkModel;
        }

        /// <summary>
        /// This method hides the base one rather than overriding it, so it runs only when called
        /// through an InstrumentCommandsProvider reference. The inherited ExecuteEx still calls the
        /// base version.
        /// </summary>
        public async new Task<bool> ExecuteCommand(ContextMenuItemType itemType, LinkModel link)
        {
            var result = await base.ExecuteCommand(itemType, link);
            // Every type the base does not handle still returns true.
            if (result)
            {
                switch (itemType)
                { 
                    default:
                        return true;
                }
            }

            return false;
        }        
    }
}
