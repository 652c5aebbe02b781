/*
 * Builds My Library menu items, varying with whether the user is registered.
 */
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Models.MyLibrary;

namespace Wellevia.ClientApp.Core.Services.MyLibrary
{
    public interface IMyLibraryMenuItemProvider
    {
        List<MyLibraryMenuItem> GetMyLibraryMenuItems(bool isUserRegistered);
    }
}
