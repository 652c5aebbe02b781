using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public class EditionCommandsProvider : CommonCommandsProvider
    {
        private object _parameter;

        /// <summary>
        /// The parameter is stored as given, with no null check or type check.
        /// </summary>
        public EditionCommandsProvider(object paramater) : base()
        {
            _parameter = paramater;

        }

        /// <summary>
        /// The menu is opened for a part of the edition: Print all parts opens the edition's print
        /// window, and the edition's other entries run for its edition (the part's run their own).
        /// </summary>
        public override async Task<bool> ExecuteEx(ContextMenuItemType menuType, object item)
        {
            switch (menuType)
            {
                case ContextMenuItemType.PrintAllParts:
                    await ((EditionPrintCommand)Mvx.IoCProvider.IoCConstruct(typeof(EditionPrintCommand))).Execute(item as LinkModel);
                    return false;
                default:
                    return await base.ExecuteEx(menuType, (item as InstrumentLinkModel)?.EditionLink ?? item);
            }
        }
    }
}
