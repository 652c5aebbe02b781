/*
 * Exposes localized strings from the embedded UtilsStrings resources, one read-only property per
 * key, each looked up again on every access for the current UI culture.
 */
using System.Resources;

namespace Wellevia.ClientApp.Core.Utils
{
	/// <summary>
	/// Short texts of the helpers, read from UtilsStrings.resx for the current UI culture.
	/// </summary>
	public static class UtilsStrings
	{
		/// <summary>
		/// The base name must match the embedded resource's full name in this assembly, or lookups
		/// fail with MissingManifestResourceException.
		/// </summary>
		private static readonly ResourceManager ResourceManager =
			new ResourceManager("Wellevia.ClientApp.Core.Utils.UtilsStrings", typeof(UtilsStrings).Assembly);

		/// <summary>
		/// nameof makes the property name the resource key, so renaming a property changes the key
		/// it reads. A key absent from the resources yields null.
		/// </summary>
		public static string Day_Upper => ResourceManager.GetString(nameof(Day_Upper));

		public static string Days_Lower => ResourceManager.GetString(nameof(Days_Lower));

		public static string Exp_Lower => ResourceManager.GetString(nameof(Exp_Lower));

		public static string Hour_Upper => ResourceManager.GetString(nameof(Hour_Upper));

		public static string Hours_Upper => ResourceManager.GetString(nameof(Hours_Upper));

		public static string Left_Upper => ResourceManager.GetString(nameof(Left_Upper));

		public static string LessThanHalf_Upper => ResourceManager.GetString(nameof(LessThanHalf_Upper));

		public static string Min_Upper => ResourceManager.GetString(nameof(Min_Upper));
	}
}
