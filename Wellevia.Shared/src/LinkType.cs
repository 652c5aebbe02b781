/*
 * Link target kinds, numbered with gaps. WorkTitle through Edition take 0 to 3 by position, then
 * the explicit values run 10 to 19, 50, 60, 70 and 100 to 102, and Unknown is 1000.
 */
namespace Wellevia.Shared
{
	public enum LinkType
	{
		WorkTitle,
		Instrument,
		Playlist,
		Edition,
		SharedMusic = 10,
		Annotation = 11,
		Artist = 12,
		Publisher = 13,
		Uploads = 14,
		Search = 15,
		LocalUploads = 16,
		Preview = 17,
		UploadInPlaylist = 18,
		Print = 19,
		User = 50,
		Subscription = 60,
		Refer = 70,

		InstrumentVersion = 100,
		Online = 101,
		Trial_NotConsumable = 102,

		Unknown = 1000
	}
}
