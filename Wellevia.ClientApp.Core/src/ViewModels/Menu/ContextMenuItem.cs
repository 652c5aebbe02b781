using System;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Wellevia.ClientApp.Core.ViewModels.Menu
{
    /// <summary>
    /// A single menu entry with title, icon, type and enabled state, plus a completion source that
    /// ends when the user confirms.
    /// </summary>
    public class ContextMenuItem : MvxNotifyPropertyChanged
    {
        private TaskCompletionSource<bool> _completionSource;
        public TaskCompletionSource<bool> CompletionSource
        {
            get => _completionSource;
            set => SetProperty(ref _completionSource, value);
        }
        private bool _isSelected;
        private string _title;

        /// <summary>
        /// Icon and enabled state cannot change after construction; the title is told to the menu
        /// when it changes.
        /// </summary>
        public ContextMenuItem(ContextMenuItemType type, string title, string icon, bool enabled, bool isDestructive = false)
        {
            Title = title;
            Icon = icon;
            MenuType = type;
            Enabled = enabled;
            IsDestructive = isDestructive;
        }

        /// <summary>
        /// An enabled entry without icon.
        /// </summary>
        public ContextMenuItem(string title, ContextMenuItemType type) : this(type, title, null, true)
        {
        }

        /// <summary>
        /// Leaves icon, type, enabled and destructive at their defaults.
        /// </summary>
        public ContextMenuItem(string title)
        {
            Title = title;
        }

        public string Title { get => _title; set => SetProperty(ref _title, value); }

        public string Icon { get; set; }

        public ContextMenuItemType MenuType { get; set; }

        public Action OnSuccess { get; set; }

        public IMvxCommand OkCommand { get; set; }

        /// <summary>
        /// Tells whether the entry shows now; the menu asks it on each reload.
        /// </summary>
        public Func<bool> VisibleSelectorFunc { get; set; }

        /// <summary>
        /// The work the entry does when chosen, set by the item that owns the menu.
        /// </summary>
        public Func<Task> PrimillerSelectorFunc { get; set; }

        public bool IsDestructive { get; private set; }

        /// <summary>
        /// A divider entry shows only its line.
        /// </summary>
        public bool IsDividerVisible => MenuType == ContextMenuItemType.Divider;

        public bool Enabled { get; private set; }

        public virtual bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        private void Ok()
        {
            // Clearing the source after setting its result keeps a second call from completing the
            // same task twice.
            CompletionSource?.SetResult(true);
            CompletionSource = null;
        }
    }
}
