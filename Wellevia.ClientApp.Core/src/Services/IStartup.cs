/*
 * Declares the startup step, run asynchronously to produce a startup context.
 */
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IStartup
    {
        Task<StartupContext> Run();
    }
}
