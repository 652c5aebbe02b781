/*
 * Score session contract: initialise with an instrument id and a close-score callback; open and
 * release a score session.
 */
using System;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services.Multilogin
{
    public interface IMultiloginService
    {
        void Initialize(string instrumentId, Func<Task> closeScoreAction);
        Task OpenScoreSession();
        Task ReleaseScoreSession();
    }
}
