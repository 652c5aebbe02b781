/*
 * Plain data carrier pairing an edition's display details (title, instrumentation, artist,
 * publisher, cover) with a link and a list of instrument annotations; it holds no logic.
 */
using System.Collections.Generic;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.Platform.Contracts.Profiles
{
	public class UserAnnotationModel
	{
		
		/// <summary>
		/// Edition, artist and publisher each come as a reference string plus a display name or
		/// title.
		/// </summary>
		public string EditionRef { get; set; }

		public string EditionTitle { get; set; }

		public string EditionInstrumentation { get; set; }

		public string ArtistRef { get; set; }

		public string ArtistName { get; set; }

		public string PublisherName { get; set; }

		public string PublisherRef { get; set; }

		public string CoverUrl { get; set; }

		/// <summary>
		///     Contains Playlist or Collection Info
		/// </summary>
		public LinkModel Link { get; set; }

		/// <seealso cref="InstrumentAnnotationModel"/>
		public List<InstrumentAnnotationModel> Annotations { get; set; } 
	}
}
