/*
 * Holds one instrument row of a filter list: its id, name, display order, selection flag and a
 * count. The user can step the count up or down, or reset it, through commands, and each change
 * raises PropertyChanged through SetProperty. The click action is supplied by the owner.
 */
using System;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Wellevia.ClientApp.Core.ViewModels.Search
{
    public class InstrumentFilterItem : MvxNotifyPropertyChanged
    {
        private int _count;
        private bool _isSelected;

        public InstrumentFilterItem(int uic, string name, int count, int displayOrder, Action clickAction)
        {
            ClickCommand = new MvxCommand(clickAction);
            IncreaseCountCommand = new MvxCommand(IncreaseCount);
            DecreaseCountCommand = new MvxCommand(DecreaseCount);
            ResetCountCommand = new MvxCommand(ResetCount);

            Uic = uic;
            Name = name;
            Count = count;
            DisplayOrder = displayOrder;
        }
       
        public IMvxCommand ClickCommand { get; }

        public IMvxCommand IncreaseCountCommand { get; }

        public IMvxCommand DecreaseCountCommand { get; }

        public IMvxCommand ResetCountCommand { get; }

        public int Uic { get; }

        public string Name { get; }

        public int DisplayOrder{ get; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// Only this class changes Count after construction, through the commands and ResetCount;
        /// ResetCount is internal, so other code in the assembly can zero it too.
        /// </summary>
        public int Count
        {
            get => _count;
            private set => SetProperty(ref _count, value);
        }

        internal void ResetCount()
        {
            Count = 0;
        }

        /// <summary>
        /// The step grows with the count, a tenth plus one: 25 gives 25/10 + 1 = 3, so 28, and 0
        /// gives 1.
        /// </summary>
        private void IncreaseCount()
        {
            Count += _count / 10 + 1;
        }

        /// <summary>
        /// Uses the same step as IncreaseCount: 25 goes to 22, and 5 goes to 4.
        /// </summary>
        private void DecreaseCount()
        {
            Count -= _count / 10 + 1;
        }
    }
}
