using System;
using System.Linq;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.ClientApp.ScoreViewer.ViewModels;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    /// <summary>
    /// The dynamic symbol selection in the terms of the symbol menu, written through to the
    /// service's selected colour, symbol type and size.
    /// </summary>
    public class DynamicSymbolSelection
    {
        private readonly IDynamicSymbolsService _service;

        public DynamicSymbolSelection(IDynamicSymbolsService service)
        {
            _service = service;
        }

        /// <summary>
        /// A palette colour by its name, e.g. "red".
        /// </summary>
        public string Color
        {
            get => Enum.GetNames(typeof(KdaColor)).FirstOrDefault(name => ViewModelHelper.ToHex((KdaColor)Enum.Parse(typeof(KdaColor), name)) == _service.SelectedColor);
            set
            {
                if (Enum.TryParse(value, out KdaColor color))
                    _service.SelectedColor = ViewModelHelper.ToHex(color);
            }
        }

        /// <summary>
        /// The symbol by its menu icon.
        /// </summary>
        public string SvgPath
        {
            get => _service.GetSelectedSymbolSvgIcon();
            set => _service.SelectedSymbolType = _service.Symbols.FirstOrDefault(symbol => symbol.Value.SvgPath == value || symbol.Value.IconPath == value).Key;
        }

        /// <summary>
        /// The size as a fraction of the largest, 0.1 to 1.
        /// </summary>
        public double Size
        {
            get => _service.SelectedSize / 100.0;
            set => _service.SelectedSize = (int)Math.Round(value * 100);
        }
    }
}
