/*
 * Maps a currency code to a display symbol. It scans every specific culture for the first region
 * whose ISO currency code matches and returns that region's CurrencySymbol. Both overloads share
 * TryGetRegion. First throws InvalidOperationException when no region matches.
 */
using System.Globalization;
using System.Linq;
using Plugin.InAppBilling;

namespace Wellevia.ClientApp.Core.Utils
{
	/// <summary>
	/// <inheritdoc cref="InAppBillingProduct"/>
	/// </summary>
	public static class StoreProductExtensions
	{
		public static string GetRegionInfo(this InAppBillingProduct p)
		{
			var code = p.CurrencyCode;

			// RegionInfo can throw for cultures that have no region, so such cultures are
			// skipped in the lookup.
			bool FilterCulture(System.Globalization.CultureInfo x) => TryGetRegion(x)?.ISOCurrencySymbol == code;

			var regInfo =
				CultureInfo.GetCultures(CultureTypes.SpecificCultures)
					.Select(x => new { cInfo = x, rInfo = TryGetRegion(x) })
					.First(x => FilterCulture(x.cInfo)).rInfo;

			return regInfo.CurrencySymbol;
		}

		public static string GetRegionInfo(this string currencyCode)
		{
            // The null check drops cultures with no region before the code comparison.
            var regInfo =
                CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Select(x => new { culture = x, region = TryGetRegion(x) })
                .First(x => x.region != null && x.region.ISOCurrencySymbol == currencyCode)
                .region;

            return regInfo.CurrencySymbol;
        }

		private static RegionInfo TryGetRegion(CultureInfo culture)
		{
			try
			{
				// Building a RegionInfo from the culture name can throw ArgumentException, which
				// becomes null here.
				return new RegionInfo(culture.Name);
			}
			catch (System.ArgumentException)
			{
				return null;
			}
		}
	}
}
