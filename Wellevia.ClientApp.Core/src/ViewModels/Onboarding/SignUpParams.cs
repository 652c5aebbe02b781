/*
 * Carries the sign-up flags and the link to open after signing in.
 */
using MvvmCross.Navigation.EventArguments;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    public class SignUpParams
    {
        public SignUpFlags Flags
        {
            get;
            set;
        }

        public NavLink PostAuthNavLink { get; set; }
    }
}
