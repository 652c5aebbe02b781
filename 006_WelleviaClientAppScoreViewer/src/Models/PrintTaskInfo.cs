using System.Collections.Generic;
using KdaViewer.Models;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    /// <summary>
    /// State of one print job: the pages it covers, the file path and how far the download has got.
    /// </summary>
    public class PrintTaskInfo
    {
        public IList<PageModel> Pages { set; get; }
        public string Path { set; get; }
        public PrintDownloadState DownloadState { set; get; }
        public bool IsProcessed { set; get; }
    }
}
