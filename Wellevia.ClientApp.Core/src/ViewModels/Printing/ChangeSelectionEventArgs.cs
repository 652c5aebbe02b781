using System;
using System.Collections.Generic;

namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    /// <summary>
    /// The pages selected after a change, and whether the user made the change.
    /// </summary>
    public class ChangeSelectionEventArgs : EventArgs
    {
        public ChangeSelectionEventArgs(List<int> selectedPages, bool isUserIntended)
        {
            SelectedPages = selectedPages;
            IsUserIntended = isUserIntended;
        }

        public List<int> SelectedPages { get; }

        public bool IsUserIntended { get; }
    }
}
