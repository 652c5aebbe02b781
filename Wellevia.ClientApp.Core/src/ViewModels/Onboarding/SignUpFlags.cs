/*
 * Combinable sign-up options with one bit each, valued 1, 2, 4 and 8.
 */
using System;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
	[Flags]
	public enum SignUpFlags
	{
		IsTrialStarted = 1 << 0,
		CanNavigateBack = 1 << 1,
		CanSkip = 1 << 2,
		HookSubscriptionToAccount = 1 << 3,
	}
}
