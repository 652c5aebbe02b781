/*
 * A search hit for a preset ensemble: its id, title, aliases, instrument names and a double Score.
 */
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Search
{
	public class PresetEnsembleViewModel
	{
		public string Id { get; set; }
		public string Title { get; set; }
		public List<string> Alias { get; set; }
		public List<string> Instruments { get; set; }
		public double Score { get; set; }
	}
}
