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
        private Color _color;
        private Color _borderColor;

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

        /// <summary>
        /// An item made from its Color; its hex code is then the colour's.
        /// </summary>
        public ColorPickerItemViewModel()
        {
        }

        public string ColorHexCode => _colorHexCode ?? _color.ToHex();

        /// <summary>
        /// Setters go through SetProperty, so bound views update only when the value actually
        /// differs.
        /// </summary>
        public Color Color { get => _color; set => SetProperty(ref _color, value); }

        public Color BorderColor { get => _borderColor; set => SetProperty(ref _borderColor, value); }

        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }

        public bool IsEnabled { get => _isEnabled; set => SetProperty(ref _isEnabled, value); }

        /// <summary>
        /// A colour item is told by its hex code.
        /// </summary>
        public string Id => ColorHexCode;

        /// <summary>
        /// The swatch of no colour: one that is fully see-through.
        /// </summary>
        public bool IsNoColor => _color.A <= 0;

        /// <summary>
        /// The swatch of a colour the user chose beside the palette.
        /// </summary>
        public bool IsCustomColor { get; set; }

        public IMvxCommand<ColorPickerItemViewModel> SelectColorCommand { get => _selectColorCommand; set =>  SetProperty(ref _selectColorCommand, value); }
    }
}
