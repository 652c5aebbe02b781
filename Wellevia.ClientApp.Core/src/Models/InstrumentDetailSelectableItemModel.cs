using System.ComponentModel;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Models
{
    /// <summary>
    /// This is one selectable list entry. The IsFirst flag lets a view style the first row
    /// differently.
    /// </summary>
    public class InstrumentDetailSelectableItemModel : MvxNotifyPropertyChanged, IListEntry
    {
        /// <summary>
        /// This field is readonly, so only the constructor can assign it. ResourcesName returns its
        /// value unchanged.
        /// </summary>
        private readonly string _resourceName;

        private bool _isSelected;

        private bool _isFirst;

        private string _name;

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentDetailSelectableItemModel"/> class.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="resourcesPrefix">Resources prefix.</param>
        /// <param name="childPropertyChanged">Child property changed event handler.</param>
        /// <param name="value">Value.</param>
        public InstrumentDetailSelectableItemModel(
            string name,
            string resourcesPrefix,
            PropertyChangedEventHandler childPropertyChanged,
            int value = 0)
        {
            this._name = name;
            this._resourceName = resourcesPrefix + name;
            this.Value = value;
            this.PropertyChanged += childPropertyChanged;
        }

        /// <summary>
        /// The setter writes the field directly. A binding sees the new value only if
        /// PropertyChanged is raised for this property somewhere else.
        /// </summary>
        public bool IsFirst
        {
            get
            {
                return this._isFirst;
            }

            set
            {
                this._isFirst = value;
            }
        }

        public bool IsLastRow { get; set; }

        private bool _enabled = true;

        /// <summary>
        /// False while the item may not be picked, e.g. when the selection limit is reached.
        /// </summary>
        public bool Enabled
        {
            get => _enabled;
            set => SetProperty(ref _enabled, value);
        }

        /// <summary>
        /// This is a public auto-property with a default of 0. The constructor's optional value
        /// argument also defaults to 0.
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// Gets a value indicating whether is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }

            set
            {
                this.SetProperty(ref this._isSelected, value);
            }
        }

        public string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                this._name = value;
            }
        }

        /// <summary>
        /// This is read-only because its value is fixed when the item is created.
        /// </summary>
        public string ResourcesName
        {
            get
            {
                return this._resourceName;
            }
        }
    }
}
