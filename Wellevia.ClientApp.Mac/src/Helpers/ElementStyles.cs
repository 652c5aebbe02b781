/*
 * Shared layout numbers for the window's minimum size, line thickness and corner radii, with a
 * nested OnBoarding group of height thresholds and styling entry points for captions, validation
 * labels and page dots.
 */
using AppKit;
using CoreGraphics;
namespace Wellevia.ClientApp.Mac.Helpers
{
	public static class ElementStyles
	{
		public const float WindowMinWidth = 800;
		public const float WindowMinHeight = 720;

		public const float LineSize = 1;
		public const float InstrumentCornerRadius = 4;

		public const float CornerRadius = 6;
		public const float CornerRadiusForViewWithImage = 6;
		public const float CornerRadiusForInstrumentDetails = 8;

		/// <summary>
		/// One NSView created once and handed to every caller. An NSView sits in at most one
		/// superview, so adding it elsewhere moves it.
		/// </summary>
		public static NSView Line { get; } = new NSView();

		public static class OnBoarding
		{
			public const int MinimalImageHeight = 90; 
			public const int MinimalVisibleContentHeight = 520; 
			public const int DeltaError = 5;  

			public static void ApplyStyleToCaptureLabels(NSTextField label, bool isHeader)
			{

			}

			public static void ApplyStyleToValidationLabels(NSTextField label)
			{
			}

			public static void SetDotColor(NSView dot, bool isActive = false)
			{
			}

			public static void SetDotRadius(NSView view)
			{
			}
		}
	}
}
