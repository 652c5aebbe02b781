/*
 * Holds one instrument filter entry: a name fixed at construction, and a part number that raises
 * PropertyChanged through MvvmCross when it is set so that bound views can show the count.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Wellevia.ClientApp.Core.Models
{
    public class InstrumentFilterItem : MvxNotifyPropertyChanged
    {
        private int _partNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentFilterItem"/> class.
        /// </summary>
        /// <param name="name">Name.</param>
        public InstrumentFilterItem(string name)
        {
            this.Name = name;
        }

        public IMvxCommand IncreasePartNumberCommand { get; }

        public IMvxCommand DecreasePartNumberCommand { get; }

        public bool IsAnyPartSelected { get; }

        public string Name { get; }

        public int PartNumber
        {
            get
            {
                return this._partNumber;
            }

            set
            {
                // SetProperty stores the value and notifies only when it differs from the current
                // number, so assigning the same count again raises nothing.
                this.SetProperty(ref this._partNumber, value);
            }
        }

        private void IncreasePartNumberHanlder()
        {
        }

        private void DecreasePartNumberHanlder()
        {
        }
    }
}
