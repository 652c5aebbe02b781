/*
 * Resource kinds: Instrument is 0, Upload is 1, Preview is 2 and LocalUpload is 3.
 */
namespace Wellevia.Shared
{
	public enum ResourceType
	{
		Instrument,
		Upload,
		Preview,
		LocalUpload
	}
}
