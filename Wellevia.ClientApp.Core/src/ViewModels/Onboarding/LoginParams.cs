/*
 * Carries a login screen's navigation parameters: flags, a prefilled email and where to go after
 * authentication.
 */
using System;
using MvvmCross.Navigation;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    public class LoginParams
    {
        public LoginFlags Flags { get; set; }

        public string Email { get; set; }

        #region PostAuthNavLink

        public NavLink PostAuthNavLink { get; set; }

        #endregion
    }
}
