using System.Collections.Generic;
using System.Linq;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels.MyProfile;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.Core.Extensions
{
	public static class InstrumentExtensions
	{
		/// <summary>
		/// Entries with no genre or no difficulty are dropped. Instruments without a colour get
		/// instrumentColor, which changes the instrument object returned by the registry.
		/// </summary>
		public static List<InstrumentationModel> ConvertTo(this List<UserInstrumentModel> userInstruments, string instrumentColor)
		{
			IInstrumentRegistryService instrumentrService = new InstrumentRegistryService();

			var instrumentations = userInstruments
								.Where(x => x.GenreType != null && x.Difficulty != null)
								.Select(x => new InstrumentationModel(instrumentrService.GetInstrument(x.GenreType))
								{
									Difficulty = new StringModel(x.Difficulty)
								})
								.ToList();

			instrumentations.Where(x => x.Instrument.Color == null).ForEach(x => x.Instrument.Color = instrumentColor);

			return instrumentations;
		}

		/// <summary>
		/// Inverse mapping: keeps only the keys, with no null filtering.
		/// </summary>
		public static List<UserInstrumentModel> ConvertTo(this List<InstrumentationModel> models)
		{
			return models
				.Select(x => new UserInstrumentModel
				{
					GenreType = x.Instrument.Key,
					Difficulty = x.Difficulty.Key
				})
				.ToList();
		}
	}
}
