/*
 * Defines the app's shared palette as static NSColor properties made from 0–255 red, green and
 * blue components, plus a nested OnBoarding group for the onboarding screens. Each property is
 * created once, when the class is first used. After that, every read returns that same instance.
 * Many names carry identical components but are still separate objects, so changing one value
 * leaves its twins as they were.
 */
using AppKit;
using CoreGraphics;

namespace Wellevia.ClientApp.Mac.Helpers {
	public static class Colors {
		/// <summary>
		/// Same components as Background; the two are separate instances, so both must be changed
		/// together to keep them matching.
		/// </summary>
		public static NSColor GrayBackground { get; } = NSColor.FromRgb(242, 242, 242);
		public static NSColor AccentColor { get; } = NSColor.FromRgb(36, 81, 107);
		public static NSColor GrayBlue{ get; } = NSColor.FromRgb(234, 237, 240);
		/// <summary>
		/// DarkBlue's components recur in EvsanorTextFieldUnderlineActive and in several OnBoarding
		/// colors, each written out on its own rather than referring to this property.
		/// </summary>
		public static NSColor DarkBlue{ get; } = NSColor.FromRgb(11, 19, 26);
		public static NSColor Cream { get; } = NSColor.FromRgb(229, 212, 192);
		public static NSColor Heather { get; } = NSColor.FromRgb(167, 194, 211);
		public static NSColor LightSlateGrey{ get; } = NSColor.FromRgb(51, 66, 78);
		/// <summary>
		/// CellSelected and OnBoarding's edit field and Google border colors hold the same white as
		/// separate instances.
		/// </summary>
		public static NSColor WhiteColor { get; } = NSColor.FromRgb(255, 255, 255);
		public static NSColor Alizarin { get; } = NSColor.FromRgb(231, 76, 60);
		public static NSColor Botticelli{ get; } = NSColor.FromRgb(214, 234, 248);
		public static NSColor LavenderBlus{ get; } = NSColor.FromRgb(236, 240, 241);
		public static NSColor Temptress{ get; } = NSColor.FromRgb(57, 12, 21);
		public static NSColor Nobel { get; } = NSColor.FromRgb(149, 165, 166);
		public static NSColor Paper { get; } = NSColor.FromRgb(250, 249, 246);
		/// <summary>
		/// A plain string, not an NSColor; nothing here derives it from LightSlateGrey, so each has
		/// to be edited separately.
		/// </summary>
		public static string LightSlateGreyString{ get; } = "334E5A";
		/// <summary>
		/// DisabledColor, DisableColor and SliderBarColor all carry 204, 208, 214, so a change to
		/// one of them alone splits their look.
		/// </summary>
		public static NSColor DisabledColor { get; } = NSColor.FromRgb(204, 208, 214);
		public static NSColor Blue { get; } = NSColor.FromRgb(0, 119, 255);
		public static NSColor Red { get; } = NSColor.FromRgb(194, 23, 23);
		public static NSColor SoftPeach { get; } = NSColor.FromRgb(241, 202, 192);
		public static NSColor Bordeaux { get; } = NSColor.FromRgb(114, 54, 7);
		public static NSColor DisableColor { get; } = NSColor.FromRgb(204, 208, 214);
		public static NSColor PinkSwan { get; } = NSColor.FromRgb(192, 186, 186);
		public static NSColor FreeTrialBlueCover { get; } = NSColor.FromRgb(27, 63, 84);
		public static NSColor ProgressPopupBackground { get; } = NSColor.FromRgb(35, 45, 51);
		public static NSColor CellSelected { get; } = NSColor.FromRgb(255, 255, 255);
		public static NSColor SliderBarColor { get; } = NSColor.FromRgb(204, 208, 214);
		public static NSColor SliderTickColor { get; } = NSColor.FromRgb(129, 145, 156);
		public static NSColor Vermillion { get; } = NSColor.FromRgb(255, 49, 32);
		public static NSColor DarkBlueGrey { get; } = NSColor.FromRgb(25, 38, 48);
		public static NSColor GreyWhite { get; } = NSColor.FromRgb(192, 205, 216);
		public static NSColor DarkBlueGreyTwo { get; } = NSColor.FromRgb(24, 31, 38);
		public static NSColor RowAlternate { get; } = NSColor.FromRgb(227, 236, 248);
		public static NSColor BluishGrey { get; } = NSColor.FromRgb(127, 145, 155);
		/// <summary>
		/// OnBoarding.GreenColor and OnBoarding.Navigation repeat these components as their own
		/// instances.
		/// </summary>
		public static NSColor GreenEvsanor { get; } = NSColor.FromRgb(34, 175, 111);
		public static NSColor EvsanorTextFieldUnderlineActive { get; } = NSColor.FromRgb(11, 19, 26);
		public static NSColor EvsanorTextFieldUnderlineInactive { get; } = NSColor.FromRgb(129, 145, 156);
		public static NSColor Background { get; } = NSColor.FromRgb(242, 242, 242);
		public static NSColor LibraryTableSearchAndSortBorders { get; } = NSColor.FromRgb(129, 145, 156);

		/// <summary>
		/// WelleviaRed uses the same 233, 58, 60 as OnBoarding.ValidationColor and
		/// CheckReleaseBorderColor.
		/// </summary>
		public static NSColor WelleviaRed { get; } = NSColor.FromRgb(233, 58, 60);

		/// <summary>
		/// Reached as Colors.OnBoarding; its values are built independently of the outer properties
		/// even where the components match.
		/// </summary>
		public static class OnBoarding {
			public static NSColor MainTextColor { get; } = NSColor.FromRgb(25, 38, 48);
			public static NSColor ActiveDotColor { get; } = NSColor.FromRgb(11, 19, 26);
			public static NSColor InactiveDotColor { get; } = NSColor.FromRgb(129, 145, 156);
			public static NSColor EditFieldBackround { get; } = NSColor.FromRgb(255, 255, 255);
			public static NSColor EditFieldTextColor { get; } = NSColor.FromRgb(11, 19, 26);
			public static NSColor ActionButtonColor { get; } = NSColor.FromRgb(11, 19, 26);
			public static NSColor ActionInactiveColor { get; } = NSColor.FromRgb(192, 205, 216);
			public static NSColor ContinueWithGoogleBorderColor { get; } = NSColor.FromRgb(255, 255, 255);
			public static NSColor ContinueWithFacebookButtonColor { get; } = NSColor.FromRgb(59, 89, 152);
			public static NSColor ValidationColor { get; } = NSColor.FromRgb(233, 58, 60);
			public static NSColor GreenColor { get; } = NSColor.FromRgb(34, 175, 111);
			public static NSColor CheckReleaseBorderColor { get; } = NSColor.FromRgb(233, 58, 60);
			public static NSColor CheckSquareBorderColor { get; } = NSColor.FromRgb(11, 19, 26);
			public static NSColor Navigation { get; } = NSColor.FromRgb(34, 175, 111);
			public static NSColor EditFoeldReleaseColor { get; } = NSColor.FromRgb(129, 145, 156);
			/// <summary>
			/// Uses AppKit's predefined green instead of explicit components like the other
			/// entries.
			/// </summary>
			public static NSColor WeChat { get; } = NSColor.Green;
			public static NSColor Weibo { get; } = NSColor.FromRgb(25, 38, 48);
		}
	}
}
