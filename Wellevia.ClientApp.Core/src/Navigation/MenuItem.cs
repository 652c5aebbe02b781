/*
 * Describes one menu tab: its type, label, normal and selected icons, root view model type and
 * click actions, with a bindable selection flag.
 */
using System;
using System.Diagnostics;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Wellevia.ClientApp.Core.Navigation
{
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
        /// Raises PropertyChanged when the selection changes.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }

            set
            {
                // ChangeTab in MenuNavigationManager sets this, and a notification fires only on a
                // real change, so views can swap Icon and IconSelected.
                this.SetProperty(ref this._isSelected, value);
            }
        }
    }
}
