/*
 * Holds a page number and that page's list of login button items. Both are set through write-only
 * properties and kept in private fields.
 */
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Models.Cms;

namespace Wellevia.ClientApp.Mac.Models
{
    public class LoginButtonPageModel
    {
        int mySelectedPage;
        IList<LoginButtonItem> items;

        public int PageNumber
        {
            set => mySelectedPage = value;
        }

        public IList<LoginButtonItem> LoginButtonItems
        {
            set => items = value;
        }
    }
}
