/*
 * Describes a preset ensemble with free-text strings for its type, grouping and sizes. String
 * lists hold its instruments, voices and aliases, and three nullable flags complete it. Any list
 * or flag may be null, so readers must allow for missing values.
 */
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Search
{
	public class PresetEnsembleModel
	{
		public string Title { get; set; }
		public string EnsembleType { get; set; }
		public string CommonGroup { get; set; }
		public string OrchestraType { get; set; }
		public string BandType { get; set; }
		public string ChorusSize { get; set; }
		public string WorkOrChoral { get; set; }
		public List<string> SoloInstruments { get; set; }
		public List<string> VoiceTypes { get; set; }
		public List<string> AccompanyingInstruments { get; set; }
		public List<string> FeaturedInstruments { get; set; }
		public List<string> FeaturedVoices { get; set; }
		public List<string> Alias { get; set; }
		/// <summary>
		/// Nullable bools let "not set" be told apart from false.
		/// </summary>
		public bool? IsCommonGroup { get; set; }
		public bool? HasSoloist { get; set; }
		public bool? IsAccompanied { get; set; }
	}
}
