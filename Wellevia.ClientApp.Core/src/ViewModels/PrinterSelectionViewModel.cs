/*
 * Holds the printer names a selection popup lists and the one picked; the list comes from the
 * constructor, and SelectedItem stays null until set.
 */
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class PrinterSelectionViewModel : BasePopupViewModel
    {
        #region Init

        public PrinterSelectionViewModel(IList<string> printers)
        {
            Printers = printers;
        }

        #endregion

        #region Properties

        public IList<string> Printers { get; set; }

        public string SelectedItem { get; set; }

        #endregion
    }
}
