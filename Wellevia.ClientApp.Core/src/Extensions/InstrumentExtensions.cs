using System.Collections.Generic;
using System.Linq;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.Extensions
{
	public static class InstrumentExtensions
	{
		/// <summary>
		/// Entries with no genre are dropped. Each instrument is shown with the registry's icon for
		/// its UIC and with instrumentColor.
		/// </summary>
		public static List<InstrumentationModel> ConvertTo(this List<UserInstrumentModel> userInstruments, string instrumentColor)
		{
			IInstrumentRegistryService instrumentrService = new InstrumentRegistryService();
			var registry = instrumentrService.List();

			var instrumentations = userInstruments
								.Where(x => x.Genres != null && x.Genres.Count > 0)
								.Select(x => new InstrumentationModel(registry.FirstOrDefault(r => r.Uic.ToString() == x.Uic)?.IconTag, instrumentColor))
								.ToList();

			return instrumentations;
		}

		/// <summary>
		/// Inverse mapping: the UIC is looked up by icon, with no null filtering.
		/// </summary>
		public static List<UserInstrumentModel> ConvertTo(this List<InstrumentationModel> models)
		{
			var registry = new InstrumentRegistryService().List();

			return models
				.Select(x => new UserInstrumentModel
				{
					Uic = registry.FirstOrDefault(r => r.IconTag == x.Icon)?.Uic.ToString()
				})
				.ToList();
		}
	}
}
