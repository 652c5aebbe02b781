/*
 * String keys for client app settings: the number of free trial days, with a separate key for
 * Windows, and one onboarding flow type key for each platform, written as the platform name
 * followed by .Onbording.FlowType.
 */
namespace Wellevia.Shared
{
	public static class ClientAppSettingsKeys
	{
		public const string FreeTrialDaysKey = "FreeTrialDays";
		public const string FreeTrialDaysWindowsKey = "FreeTrialDaysWindows";
		public const string AndroidOnbordingFlowTypeKey = "Android.Onbording.FlowType";
		public const string IosOnbordingFlowTypeKey = "iOS.Onbording.FlowType";
		public const string MacOnbordingFlowTypeKey = "Mac.Onbording.FlowType";
		public const string UwpOnbordingFlowTypeKey = "UWP.Onbording.FlowType";
	}
}
