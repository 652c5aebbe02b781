using System.Threading.Tasks;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbol
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Lets the task run on unawaited; a failure is observed, so it is not raised later.
        /// </summary>
        public static void Ignore(this Task task)
        {
            task.ContinueWith(t => _ = t.Exception, TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
