/*
 * Turns page model lists into a string and back, asynchronously in both directions.
 */
using KdaViewer.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    public interface IPageListSerializer
    {
        Task<List<PageModel>> TryDeserialize(string data);
        Task<string> Serialize(IList<PageModel> data);
    }
}
