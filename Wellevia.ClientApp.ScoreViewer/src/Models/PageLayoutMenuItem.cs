/*
 * A bindable menu entry for one page layout mode. The constructor reads the display name from the
 * enum member's Description attribute, checks whether the mode is the enum's last value, and
 * builds a command that runs the supplied layout function and then closes the active hint.
 * Changing IsSelected switches which icon LayoutIcon returns and tells bindings to refresh it.
 */
using System;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.ClientApp.ScoreViewer.Services;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    public class PageLayoutMenuItem : BaseViewModel
    {
        private readonly Func<LayoutMode, Task<bool>> _layoutCommand;
        private readonly string _layoutIcon;
        private readonly string _layoutIconInactive;
        private readonly string _layoutName;
        private readonly LayoutMode _layoutMode;
        private readonly bool _isLastItem;

        private bool _isSelected;

        public PageLayoutMenuItem(
            LayoutMode layoutMode,
            string layoutIcon,
            string layoutIconInactive,
            Func<LayoutMode, Task<bool>> layoutCommand)
        {

            // Each LayoutMode member needs a Description attribute; without one,
            // GetCustomAttribute returns null and reading Description throws.
            _layoutName = System.Reflection.CustomAttributeExtensions.GetCustomAttribute<System.ComponentModel.DescriptionAttribute>(typeof(LayoutMode).GetField(layoutMode.ToString())).Description;

            _layoutIcon = layoutIcon;
            _layoutIconInactive = layoutIconInactive;
            _layoutMode = layoutMode;
            _layoutCommand = layoutCommand;
            // Enum.GetValues orders values by their underlying number, so this is true only for
            // the mode with the highest value.
            _isLastItem = (LayoutMode)Enum.GetValues(typeof(LayoutMode)).GetValue(Enum.GetValues(typeof(LayoutMode)).Length - 1) == layoutMode;
            LayoutCommand = new MvxCommand(async () =>
            {
                // The layout function runs first and is awaited; only after it finishes is the
                // hint service resolved and the active hint closed.
                var success = await _layoutCommand(_layoutMode);
                var hintService = Mvx.IoCProvider.Resolve<IPageLayoutHintService>();
                await hintService.CloseActiveHint();
            });
        }

        public string LayoutName => _layoutName;

        public LayoutMode LayoutMode => _layoutMode;

        public bool IsSelected
        {
            set
            {
                // SetProperty returns true only when the value actually changes, and LayoutIcon is
                // then announced too because it is computed from _isSelected.
                if (SetProperty(ref _isSelected, value))
                    OnPropertyChanged(nameof(LayoutIcon));
            }
            get => _isSelected;
        }

        public string LayoutIcon => _isSelected ? _layoutIcon : _layoutIconInactive;

        public bool IsLastItem => _isLastItem;

        public IMvxCommand LayoutCommand { get; }
    }
}
