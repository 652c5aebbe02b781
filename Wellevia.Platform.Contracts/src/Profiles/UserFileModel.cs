/*
 * Describes a stored user file: its id, owning user reference, cover asset, descriptive text, page
 * count, processing status and creation time.
 */
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;
using System;

namespace Wellevia.Platform.Contracts.Profiles
{
	public class UserFileModel
	{
		public string Id { get; set; }
		public string UserRef { get; set; }
		public AssetModel CoverImage { get; set; }
		public string Title { get; set; }
		public string Artist { get; set; }
		public string Instrument { get; set; }
		public int TotalPages { get; set; }
		public ProcessingStatus ProcessingStatus { get; set; }
		public DateTime CreatedAt { get; set; }
	}
}
