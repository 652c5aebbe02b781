using CoreAnimation;
using Foundation;

namespace Wellevia.ClientApp.Mac.Helpers
{
	/// <summary>
	/// Shape and timing of the loading spinner: a round-capped arc that turns endlessly.
	/// </summary>
	public static class SpinnerConstants
	{
		public const float AnimationShapeLayerLineWidth = 4;
		public static NSString AnimationShapeLayerLineCap => CAShapeLayer.CapRound;
		public const float AnimationShapePathRadius = 20;
		public const float AnimationShapeLayerStrokeEnd = 0.8f;
		public const string RotationAnimationKeyPath = "transform.rotation.z";
		public const float RotationAnimationSpeed = 1;
		public const double RotationAnimationDuration = 7;
		public const float RotationAnimationRepeatCount = float.MaxValue;
	}
}
