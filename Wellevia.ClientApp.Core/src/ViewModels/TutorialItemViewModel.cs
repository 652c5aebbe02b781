/*
 * Represents one tutorial row. It exposes the model's title, description and URL, and keeps viewed
 * and selected flags with change notification. Its select command hands the row to a handler
 * supplied by the owner, which decides what selecting means.
 */
using System;
using MvvmCross.Commands;
using Wellevia.Platform.Contracts;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class TutorialItemViewModel : BaseItemViewModel
    {
        private readonly Action<TutorialItemViewModel> _clickCommandhandler;
        private readonly Func<TutorialItemViewModel> _lastSelected;

        private bool _isViewed;

        private bool _isSelected;

        public TutorialItemViewModel(bool isViewed, TutorialModel currentTutorial, Action<TutorialItemViewModel> clickCommandhandler, Func<TutorialItemViewModel> lastSelected)
        {
            IsViewed = isViewed;
            Model = currentTutorial;
            _clickCommandhandler = clickCommandhandler;
            _lastSelected = lastSelected;
            // The command calls RaiseClicked, which passes this row to the owner's handler.
            SelectTutorialCommand = new MvxCommand(RaiseClicked);
        }

        public TutorialModel Model { get; set; }

        /// <summary>
        /// These read through Model on every access, so they follow whichever model is currently
        /// assigned.
        /// </summary>
        public string Title => Model.Title;
        public string Description => Model.Description;
        public string Url => Model.Url;

        /// <summary>
        /// Selects this row through the owner's handler.
        /// </summary>
        public IMvxCommand SelectTutorialCommand { get; set; }

        public bool IsViewed
        {
            get => _isViewed;
            // Setting goes through SetProperty so that bound views can observe the flag.
            set => SetProperty(ref _isViewed, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// A null handler from the constructor makes this throw when the command runs.
        /// </summary>
        private void RaiseClicked() => _clickCommandhandler(this);
    }
}
