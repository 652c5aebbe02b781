/*
 * Holds a popup's menu entries and hands each entry's new completion source to the popup under a
 * key built from that entry's title.
 */
using System.Collections.Generic;

namespace Wellevia.ClientApp.Core.ViewModels.Menu
{
    public class BaseMenuViewModel : BasePopupViewModel
    {
        private List<ContextMenuItem> _menuItems;

        public List<ContextMenuItem> MenuItems
        {
            get => _menuItems;
            set =>
                Set()
                    .Action(x =>
                    {
                        _menuItems = value;
                        // Each entry of a newly assigned list gets a handler; a null list is
                        // stored and nothing is subscribed.
                        _menuItems?.ForEach(SubscribeItem);
                    });
        }

        public virtual void SetDefaultState() { }

        private void SubscribeItem(ContextMenuItem x)
        {
            x.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(ContextMenuItem.CompletionSource))
                {
                    // The key is "CompletionSource_" plus the title, so entries with equal titles
                    // share one key.
                    var key = $"{nameof(ContextMenuItem.CompletionSource)}_{x.Title}";
                    Set(key, x.CompletionSource, false);
                }
            };
        }
    }
}
