/*
 * Event arguments that each carry one immutable value: the new slider position as an int, or the
 * chosen text color item. Both values are set only through the constructor.
 */
using System;
using Wellevia.ClientApp.ScoreViewer.Controls;

namespace Wellevia.ClientApp.Mac.Helpers.Models
{
    public class SliderPositionArgs : EventArgs
    {
        public SliderPositionArgs(int sliderValue)
        {
            NewPosition = sliderValue;
        }

        public int NewPosition { get; }
    }

    public class ColorChosenArgs : EventArgs
    {
        public ColorChosenArgs(TextColorItem chosenColor)
        {
            ChosenColor = chosenColor;
        }

        public TextColorItem ChosenColor { get; }
    }
}
