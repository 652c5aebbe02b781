/*
 * Carries a command's outcome: an error flag and a link to navigate to, both settable by any
 * caller.
 */
using System.Runtime.CompilerServices;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    public class CommandResult
    {
        /// <summary>
        /// Each read builds a new instance with IsError true and no target, so changing one does
        /// not affect another.
        /// </summary>
        public static CommandResult Failed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return new CommandResult {IsError = true};
            }
        }

        public bool IsError
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public LinkModel NavigationTarget
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
    }
}
