/*
 * MvvmCross presentation hint carrying a navigation link that outside code can set but cannot read
 * back.
 */
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Hints.AppStartHints
{
    public class RegisteredUserLoggedInHint : MvxPresentationHint
    {
        public NavLink PostAuthNavLink { set; private get; }
    }
}
