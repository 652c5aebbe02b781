/*
 * Holds a title search query whose five values are set once in the constructor and exposed only
 * through get-only properties.
 */
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Search
{
	public sealed class TitleQuery
	{
		/// <summary>
		/// continuationToken is the third parameter but is assigned last. The arrays are stored by
		/// reference, not copied, and are exposed as IEnumerable&lt;string&gt;.
		/// </summary>
		public TitleQuery(
			string title, 
			string artist, 
			string continuationToken, 
			string[] groups,
			string[] instruments)
		{
			this.Title = title;
			this.Artist = artist;
			this.Groups = groups;
			this.Instruments = instruments;
			this.ContinuationToken = continuationToken;
		}

		public string Title { get; }
		public string Artist { get; }
		public IEnumerable<string> Groups { get; }
		public IEnumerable<string> Instruments { get; }
		public string ContinuationToken { get; }
	}
}
