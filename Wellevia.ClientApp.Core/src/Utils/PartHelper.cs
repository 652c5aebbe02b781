using System;
using System.Collections.Generic;
using System.Linq;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.Utils
{
	/// <summary>
	/// Texts and icons shown for a part in the navigator lists.
	/// </summary>
	public static class PartHelper
	{
		/// <summary>
		/// The number of movements, or null when the part has none.
		/// </summary>
		public static string CreateBriefInfo(InstrumentModel part)
		{
			var movements = part?.Movements?.Count ?? 0;
			return movements > 0 ? string.Format(AppResource.MovementsCount, movements) : null;
		}

		public static IList<InstrumentationModel> CreateInstrumentationIcons(InstrumentModel part)
		{
			return CreateInstrumentationIcons(part?.Icons);
		}

		public static IList<InstrumentationModel> CreateInstrumentationIcons(MusicItemModel item)
		{
			return CreateInstrumentationIcons(item?.InstrumentationIcons);
		}

		/// <summary>
		/// Icons stored as one comma separated text, as the offline store keeps them.
		/// </summary>
		public static IList<InstrumentationModel> CreateInstrumentationIcons(string icons)
		{
			return CreateInstrumentationIcons(icons?.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
		}

		public static IList<InstrumentationModel> CreateInstrumentationIcons(IEnumerable<string> icons)
		{
			return icons?.Select(icon => new InstrumentationModel(icon, null)).ToList()
			       ?? new List<InstrumentationModel>();
		}

		/// <summary>
		/// The artist and the edition of the item, the artist first when composersFirst is set.
		/// </summary>
		public static string CreateArtistName(MusicItemModel item, bool composersFirst)
		{
			var names = composersFirst
				? new[] { item?.Artist?.Name, item?.Edition }
				: new[] { item?.Edition, item?.Artist?.Name };
			return string.Join(" - ", names.Where(name => !string.IsNullOrWhiteSpace(name)));
		}
	}
}
