using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using MvvmCross;
using MvvmCross.Commands;
using SkiaSharp;
using Wellevia.ClientApp.ScoreViewer.Services;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    public class SuggestionModel : INotifyPropertyChanged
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

        /// <summary>
        /// A model for the smart pen's shape suggestions, with no image.
        /// </summary>
        public SuggestionModel() : this(null)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private ShapeSuggestion _suggestion;

        /// <summary>
        /// The shapes suggested for the stroke checked last; null once they were taken.
        /// </summary>
        public ShapeSuggestion Suggestion
        {
            get => _suggestion;
            set
            {
                _suggestion = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Suggestion)));
            }
        }

        /// <summary>
        /// The stroke that was checked last.
        /// </summary>
        private SKPath _checkedPath;

        /// <summary>
        /// Asks the shape service which shapes the stroke may be; the answer becomes Suggestion. A
        /// stroke checked already, no stroke, or no shape service asks nothing.
        /// </summary>
        public async void CheckForCorrection(SKPath path, double maxSize)
        {
            if (path == null || path == _checkedPath || !Mvx.IoCProvider.TryResolve(out IMarkupApi markupApi))
                return;
            _checkedPath = path;
            try
            {
                var predictions = await markupApi.PredictShapes(new ShapeRequest { ShapeString = path.ToSvgPathData(), TopResult = 3 });
                var shapes = await markupApi.GetShapes();
                var symbols = (predictions ?? new List<Dictionary<int, double>>())
                    .SelectMany(prediction => prediction)
                    .OrderByDescending(prediction => prediction.Value)
                    .Select(prediction => new ShapePrediction(shapes?.FirstOrDefault(shape => shape.ShapeId == prediction.Key), prediction.Value) { AltText = $"Shape {prediction.Key}" })
                    .ToList();
                if (symbols.Count > 0)
                    Suggestion = new ShapeSuggestion(path, symbols);
            }
            catch (System.Exception)
            {
                // With no answer there is nothing to suggest.
            }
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
