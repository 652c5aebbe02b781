using System.Collections.Generic;
using KdaViewer.Models;
using Wellevia.ClientApp.Core.Infrastructure;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    /// <summary>
    /// State of one print job: the pages it covers, the file path and how far the download has got.
    /// </summary>
    public class PrintTaskInfo
    {
        public PrintTaskInfo(TaskCompletionType completion)
        {
            Completion = completion;
        }

        /// <summary>
        /// A task that produced a file: path is where the file storage put it; the task counts as
        /// processed once the file is there.
        /// </summary>
        public PrintTaskInfo(TaskCompletionType completion, IFileStorage fileStorage, string path)
            : this(completion)
        {
            Path = path;
            IsProcessed = !string.IsNullOrEmpty(path) && System.IO.File.Exists(path);
        }

        public TaskCompletionType Completion { get; }

        public IList<PageModel> Pages { set; get; }
        public string Path { set; get; }
        public PrintDownloadState DownloadState { set; get; }
        public bool IsProcessed { set; get; }
    }
}
