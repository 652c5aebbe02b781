/*
 * Kinds of assets, numbered by position. The members marked obsolete stay in place because
 * removing any of them would renumber every member after it. The newer kinds follow at the end.
 */
namespace Wellevia.Shared
{
	public enum AssetType
	{
		Image,												// obsolete
		InstrumentPageImage,							// obsolete
		InstrumentPageKda,								// obsolete
		UserFile,											// obsolete
		UserFilePage,										// obsolete
		UserFileCover,										// obsolete
		PortalUpload,										// obsolete
		/// <summary>
		/// This is the first member not marked obsolete. Its value of 7 depends on the seven
		/// entries before it.
		/// </summary>
		GeoIpDb,
		PlaylistPresetCover,
		ArtistPresetCover,
		UserPresetCover,
		PresetSymbol,
		PublisherReports,
		InstrumentPageImage_SM,				// obsolete
		InstrumentPageImage_MD,				// obsolete
		MarcRecord,
		PortalReportingJobs,
		InstrumentPageKda1,								// obsolete
		InstrumentPageImage_Small_JPG,
		InstrumentPageImage_Medium_JPG,
		InstrumentPageImage_Original_JPG,
		UserFilePageImage_Small_JPG,
		UserFilePageImage_Medium_JPG,
		UserFilePageImage_Original_JPG,
		Definition_NMR,
		Instrument_NTZ,
		UserFile_NTZ
	}
}
