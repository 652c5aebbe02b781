/*
 * A sort-menu entry that reports its selection to its menu, so the menu can clear the other
 * entries.
 */
using System.Reactive.Subjects;

namespace Wellevia.ClientApp.Core.ViewModels.Menu
{
    public class SortMenuItem : ContextMenuItem
    {
        public SortMenuItem(SortMenuItemType type, string title) : base(title)
        {
            Type = type;
        }

        public SortMenuItemType Type { get; private set; }
        public SortMenuViewModel SortMenu { private get; set; }

        public override bool IsSelected
        {
            set
            {
                // SortMenu must be set before an entry is selected; deselecting only clears this
                // entry.
                if (value)
                {
                    SortMenu.SelectedItem = this;
                }

                base.IsSelected = value;
            }
        }
    }
}
