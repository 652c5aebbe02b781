using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// The score page's own view model, as the score viewer's page reaches it: the smart pen it
    /// draws with, and whether the window with the score may be captured.
    /// </summary>
    public interface IScorePageBindingContext
    {
        Task InitializeSmartPenAsync(object smartPen);

        void EnableCapture();

        void DisableCapture();
    }
}
