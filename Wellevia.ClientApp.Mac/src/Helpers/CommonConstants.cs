namespace Wellevia.ClientApp.Mac.Helpers
{
	/// <summary>
	/// Layout constants shared by the onboarding input views: no gap, and the base gap between a
	/// field and the labels around it.
	/// </summary>
	public static class CommonConstants
	{
		public const float ZeroConstant = 0;
		public const float BaseConstant = 8;
	}
}
