/*
 * Describes a user file seen through a reference, adding the owner's name and reference and a
 * received flag to the file's details.
 */
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;
using System;

namespace Wellevia.Platform.Contracts.Profiles
{
	public class UserFileRefModel
	{
		public string Id { get; set; }
		public string UserFileId { get; set; }
		public string OwnerName { get; set; }
		public string OwnerUserRef { get; set; }
		/// <summary>
		/// False unless set, since a bool property starts at its default.
		/// </summary>
		public bool IsReceived { get; set; }
		public AssetModel CoverImage { get; set; }
		public string Title { get; set; }
		public string Artist { get; set; }
		public string Instrument { get; set; }
		public int TotalPages { get; set; }
		public DateTime CreatedAt { get; set; }
		public ProcessingStatus ProcessingStatus { get; set; }
	}
}
