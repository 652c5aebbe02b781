// Stand-in for MvvmCross's Mac platform (not served): turns a bool into a button state (the state
// given for true, else the one for false) and back.
using System;
using System.Globalization;
using AppKit;
using MvvmCross.Converters;

namespace MvvmCross.Platforms.Mac.Binding.Converters
{
    public class ToStateValueConverter : MvxValueConverter<bool, NSCellStateValue>
    {
        private readonly NSCellStateValue _trueState;
        private readonly NSCellStateValue _falseState;

        public ToStateValueConverter(NSCellStateValue trueState, NSCellStateValue falseState)
        {
            _trueState = trueState;
            _falseState = falseState;
        }

        protected override NSCellStateValue Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? _trueState : _falseState;
        }

        protected override bool ConvertBack(NSCellStateValue value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == _trueState;
        }
    }
}
