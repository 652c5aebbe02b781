using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    /// <summary>
    /// Runs a command, named by its title, for a link.
    /// </summary>
    public interface ICommandService
    {
        Task<TResult> ExecuteAsync<TResult>(CommandTitle title, LinkModel link, params object[] args) where TResult : CommandResult, new();
    }
}
