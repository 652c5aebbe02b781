/*
 * Carries pricing flags and a post-authentication navigation link together as one parameter
 * object.
 */
using System;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    public class PricingParams
    {
        public PricingFlags Flags { get; set; }
        public NavLink PostAuthNavLink { get; set; }
    }
}
