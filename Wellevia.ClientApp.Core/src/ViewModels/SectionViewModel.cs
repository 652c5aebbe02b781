/*
 * Holds one titled section of item view models, with an optional view-all command and an
 * empty-state message. Add, Clear, Populate and Remove change Items and then call one shared
 * notifier. The first change in a section built with actionOnGet runs that callback once, in place
 * of the Items and HasItems change notifications. Each later change raises both notifications.
 * NoItemsMessage is raised on every change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class SectionViewModel : MvxViewModel
    {
        public string Title { get; private set; }

        public string ViewAllTitle { get; private set; }

        public IMvxCommand ViewAllCommand { get; private set; }

        /// <summary>
        /// Virtual and true only when a show-all action was given to the constructor.
        /// </summary>
        public virtual bool CanViewAllItems => ViewAllCommand != null;
        /// <summary>
        /// Computed from Items on each read, so it depends on the notifier to tell bindings when it
        /// changes.
        /// </summary>
        public bool HasItems => Items.Any();

        public string NoItemsMessage { get; private set; }

        /// <summary>
        /// Run at most once, on the first collection change, guarded by _actionOnGetInvoked.
        /// </summary>
        private readonly Action _actionOnGet;
        private readonly MvxObservableCollectionEx<BaseItemViewModel> _items;
        public MvxObservableCollectionEx<BaseItemViewModel> Items => _items;
        private bool _actionOnGetInvoked;

        public SectionViewModel(string title, string viewAllTitle = null, Action showAllAction = null, Action actionOnGet = null, string noItemsMessage = null)
        {
            Title = title;
            _actionOnGet = actionOnGet;
            ViewAllTitle = viewAllTitle;
            // Without a show-all action the command is null, which also makes CanViewAllItems
            // false.
            ViewAllCommand = showAllAction != null
                ? new MvxCommand(showAllAction)
                : null;

            NoItemsMessage = noItemsMessage;
            _items = new MvxObservableCollectionEx<BaseItemViewModel>();
        }

        /// <summary>
        /// Matches are collected first and removed afterwards, because removing while enumerating
        /// Items would throw. Only edition and artist items are matched by ItemId; other types are
        /// never removed.
        /// </summary>
        public void Remove(string resourceRef)
        {
            var toRemove = new List<BaseItemViewModel>();
            foreach (var t in Items)
            {
                switch (t)
                {
                    case EditionItemViewModel item:
                        // Uses ordinal, case-sensitive string equality. Every matching item is
                        // removed, so duplicates go too.
                        if (item.ItemId == resourceRef)
                        {
                            toRemove.Add(item);
                        }
                        break;
                    case ArtistInfoViewModel item:
                        if (item.ItemId == resourceRef)
                        {
                            toRemove.Add(item);
                        }
                        break;
                }
            }

            foreach (var t in toRemove)
            {
                Items.Remove(t);
            }

            RaisePropertiesChangeOnCollectionChange();
        }

        public void Clear()
        {
            Items.Clear();
            RaisePropertiesChangeOnCollectionChange();
        }

        public void Add(BaseItemViewModel item)
        {
            Items.Add(item);
            RaisePropertiesChangeOnCollectionChange();
        }

        /// <summary>
        /// Replaces the whole content. A null sequence just leaves the section empty.
        /// </summary>
        public void Populate(IEnumerable<BaseItemViewModel> items)
        {
            Items.Clear();
            if (items != null)
                foreach (var i in items)
                    Items.Add(i);

            RaisePropertiesChangeOnCollectionChange();
        }

        /// <summary>
        /// The first call with a callback runs only the callback and NoItemsMessage. For example,
        /// the first Add raises no Items or HasItems change, and a second Add raises both.
        /// </summary>
        private void RaisePropertiesChangeOnCollectionChange()
        {
            if(!_actionOnGetInvoked && _actionOnGet != null)
            {
                _actionOnGetInvoked = true;
                _actionOnGet.Invoke();
            }
            else
            {
                RaisePropertyChanged(() => Items);
                RaisePropertyChanged(() => HasItems);
            }
            RaisePropertyChanged(() => NoItemsMessage);
        }
    }
}
