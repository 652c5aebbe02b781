/*
 * Backs the dynamic symbol picker: a list of symbol items built from
 * DynamicSymbolFactory.SvgReference, a fixed strip of nine colours and a size value. Each choice
 * is written straight into IDynamicSymbolsService.SelectedDynamicSymbol and then announced with a
 * DynamicSymbolChangedMessage through the MvvmCross messenger. Selection is exclusive in both
 * lists: each command clears the other items' IsSelected before setting its own.
 * SelectedDynamicSymbol and SelectedDynamicSymbolItemCell read the choice back by searching for
 * the selected item, so they hold no state of their own.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.ScoreViewer.Messages;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Platform;
using Wellevia.DynamicSymbols;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels.DynamicSymbols
{
    /// <summary>
    /// A row of the symbol picker, built either from a symbol's SVG path, size and styling flag, or
    /// as a menu entry from an icon and a selection callback; each constructor fills only its own
    /// set of properties.
    /// </summary>
    public class DynamicSymbolCollectionItemViewModel : BaseViewModel
    {
        private bool _isSelected;
        private double _strokeWidth;
        private bool _isStylingIgnored;

        public string SvgPath { get; }

        /// <summary>
        /// Raises the change notification on every set, even when the value is unchanged.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public double StrokeWidth
        {
            private get => _strokeWidth;
            set
            {
                _strokeWidth = value;
                OnPropertyChanged(nameof(StrokeWidth));
            }
        }

        private readonly string _color;

        public Color Color
        {
            set
            {
                _isStylingIgnored = true;
                OnPropertyChanged(nameof(Color));
            }
        }

        public IMvxCommand SelectItemCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Used for the symbol list: the size from the symbol reference becomes StrokeWidth, and
        /// SelectItemCommand is left for the caller to assign afterwards.
        /// </summary>
        public DynamicSymbolCollectionItemViewModel(string svgPath, double dynamicSymbolSize, string dynamicSymbolColor, bool isStylingIgnored)
        {
            SvgPath = svgPath;
            StrokeWidth = dynamicSymbolSize;
            _color = dynamicSymbolColor;
            _isStylingIgnored = isStylingIgnored;
        }

        /// <summary>
        /// A menu item shown by its SVG icon; selecting it hands the item to the action.
        /// </summary>
        public DynamicSymbolCollectionItemViewModel(SvgImageSource icon, Action<DynamicSymbolCollectionItemViewModel> selectAction)
        {
            Icon = icon;
            // The command closes over this instance, so the action always receives the item that
            // was clicked.
            SelectItemCommand = new MvxCommand(() => selectAction(this));
        }

        public SvgImageSource Icon { get; }

        /// <summary>
        /// The name of the icon's resource.
        /// </summary>
        public string IconPath { get; set; }

        /// <summary>
        /// The symbol the item stands for.
        /// </summary>
        public Wellevia.DynamicSymbols.Models.DynamicSymbolType Type { get; set; }
    }

    /// <summary>
    /// Holds the picker's state for one dialog; symbol, colour and size are written to the injected
    /// service at the moment they change, not when the dialog closes.
    /// </summary>
    public class DynamicSymbolsViewModel : MvxViewModel
    {
        private readonly IDynamicSymbolsService _dynamicSymbolsService;

        private double _sizeSelected;
        private int _selectedColorRowToScroll;

        public int MinimumSize { get; } = 10;

        public int MaximumSize { get; } = 100;

        public IMvxCommand SaveSelectedDynamicSymbolSizeCommand { get; }
        public IMvxCommand CloseDialogCommand { get; }

        /// <summary>
        /// Loads the stored choice of symbol, colour and size.
        /// </summary>
        public IMvxCommand LoadDynamicSymbolsCommand { get; }

        /// <summary>
        /// Tells the page the chosen symbol changed, so it is shown as it will be drawn.
        /// </summary>
        public IMvxCommand DynamicSymbolPreviewCommand { get; }

        /// <summary>
        /// The symbol chosen of the items; choosing one selects it.
        /// </summary>
        public DynamicSymbolCollectionItemViewModel SelectedDynamicSymbol
        {
            // Null when no item is selected.
            get => Items.FirstOrDefault(item => item.IsSelected);
            // Setting stores nothing itself: it runs the item's own command, which deselects the
            // others and updates the service; null, or an item without a command, is ignored.
            set => value?.SelectItemCommand?.Execute(null);
        }

        /// <summary>
        /// The colour chosen of the colour list.
        /// </summary>
        public ColorPickerItemViewModel SelectedDynamicSymbolItemCell => DynamicSymbolColorList.FirstOrDefault(item => item.IsSelected);

        public IList<ColorPickerItemViewModel> DynamicSymbolColorList { get; }

        public IEnumerable<DynamicSymbolCollectionItemViewModel> Items { get; }

        public event EventHandler DialogClosing;

        private bool _isVisible;

        /// <summary>
        /// Notifies on every set, even with the same value.
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;
                RaisePropertyChanged(() => IsVisible);
            }
        }

        public DynamicSymbolsViewModel(IDynamicSymbolsService dynamicSymbolsService)
        {
            // One command instance serves both save and close, so both only raise DialogClosing.
            var mvxCommand = new MvxCommand(CloseDialogHandler);
            _dynamicSymbolsService = dynamicSymbolsService;
            SaveSelectedDynamicSymbolSizeCommand = mvxCommand;
            CloseDialogCommand = mvxCommand;
            LoadDynamicSymbolsCommand = new MvxAsyncCommand(() => _dynamicSymbolsService.Init());
            // Publishes the change message without altering any selection, so listeners can redraw
            // the current choice.
            DynamicSymbolPreviewCommand = new MvxCommand(() => Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new DynamicSymbolChangedMessage(this)));
            var colorSelectionCommand = new MvxAsyncCommand<ColorPickerItemViewModel>(async (colorItem) =>
            {
                // Clears the previous colour first so that at most one colour stays selected.
                var currentColorItem = DynamicSymbolColorList.FirstOrDefault(item => item.IsSelected);
                if (currentColorItem != null)
                {
                    currentColorItem.IsSelected = false;
                }
                colorItem.IsSelected = true;
                // The colour is stored in the service as the name of its KdaColor value, not as a
                // hex string.
                _dynamicSymbolsService.SelectedDynamicSymbol.Color = Enum.GetName(typeof(KdaColor), ViewModelHelper.ConvertColorToKdaColor(colorItem.Color));
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new DynamicSymbolChangedMessage(this));
            });

            DynamicSymbolColorList = new List<ColorPickerItemViewModel>
            {
                new ColorPickerItemViewModel
                {
                    Color = Color.FromHex("#000000"),
                    IsSelected = false,
                    SelectColorCommand = colorSelectionCommand
                },
                new ColorPickerItemViewModel
                {
                    Color = Color.FromHex("#2e30ff"),
                    IsSelected = false,
                    SelectColorCommand = colorSelectionCommand
                },
                new ColorPickerItemViewModel
                {
                    Color = Color.FromHex("#30FF00"),
                    IsSelected = false,
                    SelectColorCommand = colorSelectionCommand
                },
                new ColorPickerItemViewModel
                {
                    Color = Color.FromHex("#FF18FF"),
                    IsSelected = false,
                    SelectColorCommand = colorSelectionCommand
                },
                new ColorPickerItemViewModel
                {
                    Color = Color.FromHex("#ff3034"),
                    IsSelected = false,
                    SelectColorCommand = colorSelectionCommand
                },
                new ColorPickerItemViewModel
                {
                    Color = Color.FromHex("#00E2DB"),
                    IsSelected = false,
                    SelectColorCommand = colorSelectionCommand
                },
                new ColorPickerItemViewModel
                {
                    Color = Color.FromHex("#FF8700"),
                    IsSelected = false,
                    SelectColorCommand = colorSelectionCommand
                },
                new ColorPickerItemViewModel
                {
                    Color = Color.FromHex("#FFFF00"),
                    IsSelected = false,
                    SelectColorCommand = colorSelectionCommand
                },
                new ColorPickerItemViewModel
                {
                    Color = Color.FromHex("#712E00"),
                    IsSelected = false,
                    SelectColorCommand = colorSelectionCommand
                }
            };

            // Each reference entry yields one item; an entry with StrokeWidth 0 is marked as
            // ignoring styling, and every item gets the same fixed colour string. ToList
            // materializes the sorted sequence; without it each enumeration of Items would rerun
            // Select and create fresh view models, losing IsSelected and the link between commands
            // and the visible items.
            Items = DynamicSymbolFactory.SvgReference.Select(item =>
            {
                var vm = new DynamicSymbolCollectionItemViewModel(item.Symbol, item.Size, "#3B3B42", item.StrokeWidth == 0);
                vm.SelectItemCommand = new MvxCommand(() =>
                {
                    // The lambda reads Items only when it runs, by which time the constructor has
                    // assigned the finished list.
                    Items.ForEach(s => s.IsSelected = false);
                    vm.IsSelected = true;
                    _dynamicSymbolsService.SelectedDynamicSymbol.SvgPath = vm.SvgPath;
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new DynamicSymbolChangedMessage(this));
                });
                return vm;
            }).OrderBy(x => x.SvgPath).ToList();
        }

        /// <summary>
        /// The backing field and the service hold the size as a fraction, while the view works on a
        /// 10 to 100 scale: setting 57.4 rounds to 57, stays within 10..100 and stores 0.57; 4
        /// becomes 10 and 130 becomes 100. The getter multiplies back by 100.
        /// </summary>
        public double SelectedDynamicSymbolSize
        {
            get => _sizeSelected * 100;
            set
            {
                _sizeSelected = Math.Max(MinimumSize, Math.Min(MaximumSize, Math.Round(value))) / 100.0;
                _dynamicSymbolsService.SelectedDynamicSymbol.Size = _sizeSelected;
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new DynamicSymbolChangedMessage(this));
            }
        }

        public int SelectedColorRowToScroll
        {
            private get => _selectedColorRowToScroll;
            set
            {
                _selectedColorRowToScroll = value;
                RaisePropertyChanged(() => SelectedColorRowToScroll);
            }
        }

        /// <summary>
        /// Raises DialogClosing with empty event args; nothing happens if no handler is attached.
        /// </summary>
        private void CloseDialogHandler()
        {
            DialogClosing?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Raises the change for SelectedColorRowToScroll again without changing its value, so the
        /// view can scroll to the same row a second time.
        /// </summary>
        public void TriggerRowToScroll()
        {
            RaisePropertyChanged(() => SelectedColorRowToScroll);
        }
    }
}
