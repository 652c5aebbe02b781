/*
 * MvvmCross presentation hint carrying a navigation link that callers can set but cannot read
 * back.
 */
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Hints
{
    public class ProfileCreatedPresentationHint : MvxPresentationHint
    {
        public NavLink PostAuthNavLink { set; private get; }
    }
}
