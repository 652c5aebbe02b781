/*
 * Combinable pricing-screen options with one bit each; for example, CanNavigateBack | CanSkip is
 * 3, and all six set is 63.
 */
using System;
namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
	[Flags]
	public enum PricingFlags
	{
		CanNavigateBack = 1 << 0,
		CanSkip = 1 << 1,
		RedirectToDiscoverOnSkip = 1 << 2,
		AutomaticallySubscribe = 1 << 3,
		PreselectMonthlySubscription = 1 << 4,
		PreselectYearlySubscription = 1 << 5,
	}
}
