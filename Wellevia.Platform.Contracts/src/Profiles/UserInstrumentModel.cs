/*
 * Describes one instrument: its Uic string, play level, options and genre list.
 */
using System.Collections.Generic;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Profiles
{
	public class UserInstrumentModel
	{
		
		public string Uic { get; set; }

		public PlayLevel Level { get; set; }

		public PlayOptions Options { get; set; }

		public IList<GenreType> Genres { get; set; }
	}
}
