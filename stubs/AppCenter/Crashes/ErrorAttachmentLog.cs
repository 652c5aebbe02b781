// Stand-in for Microsoft.AppCenter.Crashes (not served): an attachment of an error report (kept, never sent).
namespace Microsoft.AppCenter.Crashes
{
	public class ErrorAttachmentLog
	{
		public byte[] Data { get; set; }

		public string FileName { get; set; }

		public string ContentType { get; set; }

		public static ErrorAttachmentLog AttachmentWithBinary(byte[] data, string filename, string contentType)
		{
			return new ErrorAttachmentLog { Data = data, FileName = filename, ContentType = contentType };
		}
	}
}
