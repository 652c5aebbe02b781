/*
 * Hides or shows the keyboard, with events for when it appears or disappears.
 */
using System;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    public interface IKeyboardService
    {
        event EventHandler KeyboardIsShown;
        event EventHandler KeyboardIsHidden;
        void HideKeyboard();
        void ShowKeyboard();
    }
}
