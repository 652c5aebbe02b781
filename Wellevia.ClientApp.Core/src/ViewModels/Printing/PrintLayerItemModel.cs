/*
 * Wraps an annotation as a selectable layer entry with a display order, and rejects a null
 * annotation. The Click command toggles IsSelected and then raises ItemSelectedChanged with the
 * new value.
 */
using System;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Extensions;
using MvvmCross.Commands;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    public class PrintLayerItemModel : MvxNotifyPropertyChanged
    {
        private AnnotationModel _item;
        private bool _isSelected;

        public PrintLayerItemModel(AnnotationModel item, int order)
        {
            _item = item ?? throw new ArgumentNullException(nameof(item));
            this.Order = order;

            this.Click = new MvxCommand(this.OnClick);
        }

        public event EventHandler<bool> ItemSelectedChanged;

        public string Title => _item?.Title;

        public string Id => _item?.Id;

        public int Order { get; }

        public IMvxCommand Click { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set => this.SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// Setting IsSelected directly notifies bindings but does not raise ItemSelectedChanged.
        /// </summary>
        private void OnClick()
        {
            this.IsSelected = !this.IsSelected;
            this.ItemSelectedChanged?.Invoke(this, _isSelected);
        }
    }
}
