/*
 * Carries an action type and a success flag; both setters are private, so only code inside this
 * class can assign them.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    public class AuthenticationCommandResult
    {
        public ActionType Action
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public bool IsSucceded
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
    }
}
