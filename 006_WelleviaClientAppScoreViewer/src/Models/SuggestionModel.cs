using System.Threading;
using MvvmCross.Commands;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    public class SuggestionModel
    {
        private readonly CancellationTokenSource _cts;
        private string _title;
        private string _imagePath;
        private readonly IMvxCommand _closeDialogCommand;

        /// <summary>
        /// A suggestion showing the given image; closing it cancels DialogCancellationToken.
        /// </summary>
        public SuggestionModel(string imagePath)
        {
            _imagePath = imagePath;
            _cts = new CancellationTokenSource();
            DialogCancellationToken = _cts.Token;
            _closeDialogCommand = new MvxCommand(CloseDialog);
            CloseDialogCommand = _closeDialogCommand;
        }

        public string Title
        {
            get => _title;
            set => _title = value;
        }

        public string ImagePath
        {
            get => _imagePath;
            set => _imagePath = value;
        }

        /// <summary>
        /// Get-only and never assigned, so this holds the default token, not one from _cts.
        /// </summary>
        public CancellationToken DialogCancellationToken { get; }

        public IMvxCommand CloseDialogCommand { get; }

        /// <summary>
        /// Cancelling assumes _cts has been assigned; this class never creates it.
        /// </summary>
        private void CloseDialog()
        {
            _cts.Cancel();
        }
    }
}
