/*
 * Represents one page tile in the print picker: its number, cover URL, selection and
 * pre-selection, blanking by the user, and a print-time countdown. The click and zoom commands
 * only raise OnClick and OnZoomPage with the tile as sender, leaving the reaction to subscribers.
 * Most boolean setters skip unchanged values, so bindings are notified only on real changes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Services;

namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    public class PrintPageItemModel : BaseItemViewModel
    {
        private readonly PrintTimeUpdater _printTimeUpdater;

        private bool _isSelected;
        private bool _isPreSelected;
        private bool _isBlankPage;
        private bool _skippedByUser;
        private string _baseCoverUrl;
        private int _number;

        public PrintPageItemModel()
        {
            // The countdown starts at zero; the updater calls UpdateTimeMessage, which copies its
            // label into RemainedPrintTime.
            _printTimeUpdater = new PrintTimeUpdater(TimeSpan.Zero, this.UpdateTimeMessage);
            ClickCommand = new MvxCommand(this.HandleClickCommand);
            ZoomPageCommand = new MvxCommand(this.HandleZoomPage);
        }

        public string Cover
        {
            get => this._baseCoverUrl;
            set
            {
                this._baseCoverUrl = value;
                RaisePropertyChanged(() => Cover);
            }
        }

        public int Number
        {
            get => this._number;
            set
            {
                this._number = value;
                this.RaisePropertyChanged(() => Number);
                this.RaisePropertyChanged(() => NumberText);
            }
        }

        /// <summary>
        /// Skeleton tiles use number 0, so they show no number text.
        /// </summary>
        public string NumberText => Number > 0 ? string.Format("{0}", _number) : string.Empty;

        public string Id { get; set; }

        /// <summary>
        /// Mirrors SkippedByUser; its change is announced from the SkippedByUser setter.
        /// </summary>
        public bool Hidden => _skippedByUser;

        public bool IsPaid
        {
            get
            {
                // A hidden page outside 1 to 6 counts as paid: page 8 hidden gives true, page 3
                // hidden gives false, and a page that is not hidden always gives false.
                bool isExcludedPage = Number >= 1 && Number <= 6;
                return Hidden && !isExcludedPage;
            }
        }
        
        private string _remainedPrintTime;

        public string RemainedPrintTime
        {
            get => _remainedPrintTime;
            private set
            {
                _remainedPrintTime = value;
                RaisePropertyChanged(() => RemainedPrintTime);
            }
        }

        public void StartPrintTimer(TimeSpan remainedPrintTime)
        {
            // Sets the remaining time before starting; StopPrintTimer halts the same updater.
            this._printTimeUpdater.UpdateRemainedTime(remainedPrintTime);
            this._printTimeUpdater.Start();
        }

        public void StopPrintTimer()
        {
            this._printTimeUpdater.Stop();
        }

        /// <summary>
        /// Stops the countdown when the tile is dropped.
        /// </summary>
        public void Cleanup()
        {
            this.StopPrintTimer();
        }

        public IMvxCommand ClickCommand { get; }

        public event EventHandler OnZoomPage;

        private void HandleClickCommand()
        {
            this.OnClick?.Invoke(this, null);
        }

        //Zoom - fullscrean
        public IMvxCommand ZoomPageCommand { get; set; }

        public event EventHandler OnClick;

        private void HandleZoomPage()
        {
            this.OnZoomPage?.Invoke(this, null);
        }

        public bool HasSelection => this.IsPreSelected || this.IsSelected;

        public bool IsPreSelected
        {
            get => _isPreSelected;
            set
            {
                if (_isPreSelected == value)
                    return;

                _isPreSelected = value;
                RaisePropertyChanged(() => IsPreSelected);
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                    return;

                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public bool IsBlankPage
        {
            get => _isBlankPage;
            set
            {
                if (_isBlankPage == value)
                    return;

                _isBlankPage = value;
                RaisePropertyChanged(() => IsBlankPage);
            }
        }

        public bool SkippedByUser
        {
            get => _skippedByUser;
            set
            {
                if (_skippedByUser == value)
                    return;

                // Notifies Hidden and IsPaid, which are derived from this flag.
                _skippedByUser = value;
                RaisePropertyChanged(() => Hidden);
                RaisePropertyChanged(() => IsPaid);
            }
        }

        public bool IsSkeleton { get; set; }

        /// <summary>
        /// The page is an annotation layer of the part rather than a page of the score.
        /// </summary>
        public bool IsLayer { get; set; }

        /// <summary>
        /// The platform's view showing the page's score, when it gives the tile one; the tile
        /// takes it in.
        /// </summary>
        public object ScoreCollectionView { get; set; }

        /// <summary>
        /// Marked as skipped in the score viewer; clicking such a page toggles blanking instead
        /// of selection.
        /// </summary>
        public bool IsSkipped { get; set; }

        private void UpdateTimeMessage() => this.RemainedPrintTime = this._printTimeUpdater.RemainedPrintTimeLabel;

    }
}
