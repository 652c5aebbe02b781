using System;
using System.Diagnostics;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Wellevia.ClientApp.Core.Navigation
{
    /// <summary>
    /// Shows the label and selection flag unquoted in the debugger, so tab items in a list can be
    /// told apart without expanding each one.
    /// </summary>
    [DebuggerDisplay("{Label,nq} selected: {IsSelected,nq}")]
    public class MenuItem : MvxNotifyPropertyChanged
    {
        private bool _isSelected;

        public TabType Type { get; set; }

        public string Label { get; set; }

        public string Icon { get; set; }

        public string IconSelected { get; set; }

        public Type RootViewModelType { get; set; }

        public IMvxCommand ClickCommand { get; set; }

        public Action<MenuItem> OnDeselected { get; set; }

        /// <summary>
        /// This assigns the backing field directly. Bindings get a change notification only if
        /// something raises PropertyChanged for this property.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }

            set
            {
                this._isSelected = value;
            }
        }
    }
}
