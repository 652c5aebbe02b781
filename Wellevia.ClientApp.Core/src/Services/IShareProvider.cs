/*
 * Declares sharing a share model, with a bool reporting the outcome.
 */
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IShareProvider
    {
        bool Share(ShareModel shareModel);
    }
}
