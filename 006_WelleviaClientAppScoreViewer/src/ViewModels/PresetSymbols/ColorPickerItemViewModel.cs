using MvvmCross.Commands;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.Controls;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols
{
    public partial class ColorPickerItemViewModel : BaseViewModel
    {
        private bool _isSelected;
        private bool _isEnabled;

        private readonly string _colorHexCode;

        private IMvxCommand<ColorPickerItemViewModel> _selectColorCommand;

        /// <summary>
        /// The hex code is fixed at construction; only the selection, enabled and colour state
        /// change afterwards.
        /// </summary>
        public ColorPickerItemViewModel(string colorHexCode)
        {
            _colorHexCode = colorHexCode;
        }

        public string ColorHexCode => _colorHexCode;

        /// <summary>
        /// Setters go through RaiseAndSetIfChanged, so bound views update only when the value
        /// actually differs.
        /// </summary>
        public Color Color { set => RaiseAndSetIfChanged(ref _color, value); }

        public Color BorderColor { set => RaiseAndSetIfChanged(ref _borderColor, value); }

        public bool IsSelected { set => RaiseAndSetIfChanged(ref _isSelected, value); }

        public bool IsEnabled { set => RaiseAndSetIfChanged(ref _isEnabled, value); }

        public IMvxCommand<ColorPickerItemViewModel> SelectColorCommand { set =>  RaiseAndSetIfChanged(ref _selectColorCommand, value); }
    }
}
