using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.Shared;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Interfaces
{
    public interface IPrintService
    {
        /// <summary>
        /// True while a print is being prepared or handed to the printer.
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        /// Null layers or pageNumbers mean no filter is given by the caller.
        /// </summary>
        Task Print(string instrumentVersionId, IList<string> layers = null, IList<int> pageNumbers = null, PrintScaleMode scaleMode = PrintScaleMode.Content);
    }
}
