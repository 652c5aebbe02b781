/*
 * Implements IMultiloginService with no behaviour: Initialize ignores its arguments, and both
 * session calls return an already completed task.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services.Multilogin
{
    public class EmptyMultiloginService : IMultiloginService
    {
        /// <summary>
        /// The close action is never stored or called.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize(string instrumentId, Func<Task> closeScoreAction)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task OpenScoreSession() => Task.CompletedTask;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task ReleaseScoreSession() => Task.CompletedTask;
    }
}
