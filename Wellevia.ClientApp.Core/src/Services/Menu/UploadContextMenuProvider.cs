/*
 * Builds a fixed three-entry menu (upload more, edit, delete) whose item types are the ones
 * UploadCommandsProvider switches on, with labels fetched once at construction.
 */
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    /// <summary>
    /// Single-entry menu whose only choice is handled by UploadCommandsProvider.
    /// </summary>
    public class UploadContextMenuProvider : IContextMenuProvider
    {
        public UploadContextMenuProvider()
        {
            var resource = AppResource.ResourceManager;
            // The upload label is looked up by key through the resource manager, while edit and
            // delete use AppResource properties.
            Items = new List<ContextMenuItem>
            {
                new ContextMenuItem(resource.GetString("UploadPopupButton"), ContextMenuItemType.UploadMore),
                new ContextMenuItem(AppResource.Edit, ContextMenuItemType.UploadFileEdit),
                new ContextMenuItem(AppResource.Delete, ContextMenuItemType.UploadFileDelete)
            };
        }

        public List<ContextMenuItem> Items { get; }
    }
}
