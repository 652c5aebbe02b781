/*
 * Declares the result and item types for preset symbol search. The result class adds no members
 * and only fixes GenericSearchResult's item type to PresetSymbolSearchViewModel. That item
 * implements ITopResult and carries the symbol's image, category details, tags, SVG path and two
 * display orders.
 */
using System.Collections.Generic;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.Platform.Contracts.Search
{
	public class PresetSymbolSearchResult : GenericSearchResult<PresetSymbolSearchViewModel>
	{
	}

	public class PresetSymbolSearchViewModel : ITopResult
	{
		public string PresetSymbolId { get; set; }
		public double Score { get; set; }
		public AssetModel SymbolImage { get; set; }
		public string PresetSymbolCategoryRef { get; set; }
		public string PresetSymbolCategoryTitle { get; set; }
		public string PresetSymbolCategoryDescription { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public List<string> Tags { get; set; }
		public string SvgPath { get; set; }
		/// <summary>
		/// Both display orders are nullable, so a symbol may have either, both or neither.
		/// </summary>
		public int? FeaturedDisplayOrder { get; set; }
		public int? CategoryDisplayOrder { get; set; }
	}
}
