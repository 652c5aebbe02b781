/*
 * Combinable login options with one bit each; no member is zero, so 0 means none is set.
 */
using System;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
	[Flags]
	public enum LoginFlags
	{
		CanNavigateBack = 1 << 0,
		CanSkip = 1 << 1,
		RedirectToDiscoverOnSkip = 1 << 2,
		HookSubscriptionToAccount = 1 << 3,
	}
}
