using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.Core.Services;

namespace Wellevia.ClientApp.Core.Presentation.DialogHelper
{
    /// <summary>
    /// Messages of the score viewer, shown through the app's dialogs.
    /// </summary>
    public static class DialogHelper
    {
        public static Task<bool?> ShowMessageAsync(string title, string message)
        {
            return Mvx.IoCProvider.Resolve<IDialogService>().ShowAsync(message, title, "OK");
        }
    }
}
