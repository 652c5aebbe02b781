/*
 * Keys for the fields of a shared item, numbered explicitly from 0 to 15 with no gaps, so each
 * name keeps its number even if the members are reordered.
 */
namespace Wellevia.Shared
{
	public enum ShareConst
	{
		LayerId = 0,
		LayerName = 1,
		InstrumentVersionId = 2,
		ArtistName = 3,
		Cover = 4,
		Instrumentation = 5,
		Author = 6,
		Title = 7,
		InstrumentAnnotationId = 8,
		UploadAuthorName = 9,
		UploadTitle = 10,
		UploadArtist = 11,
		UploadInstruments = 12,
		InstrumentType = 13,
		InstrumentOwner = 14,
		AnnotationVersion = 15
	}
}
