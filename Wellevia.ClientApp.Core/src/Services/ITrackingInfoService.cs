/*
 * Declares tracking: Create builds an entity for a resource and score session, on page 1 by
 * default; Track then takes that entity with a page number.
 */
using System.Threading.Tasks;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.Core.Services
{
    public interface ITrackingInfoService
    {
        Task<Entity> Create(string resourceRef, string ScoreSessionId, string originIpAddress, int resourceType, int pageNumber = 1);

        Task Track(Entity track, int pageNumber);
    }
}
