// Stand-in for PdfKit (macOS host, not available here): a PDF document by its URL; printing hands it to a print operation.
using AppKit;
using Foundation;

namespace PdfKit
{
	public class PdfDocument : NSObject
	{
		public PdfDocument(NSUrl url) { DocumentUrl = url; }

		public NSUrl DocumentUrl { get; }

		public NSPrintOperation GetPrintOperation(NSPrintInfo printInfo, PdfPrintScalingMode scaleMode, bool autoRotate)
			=> new NSPrintOperation { PrintInfo = printInfo, Document = System.IO.File.ReadAllBytes(DocumentUrl.Path) };
	}

	public enum PdfPrintScalingMode : long { None = 0, PageScaleToFit = 1 }
}
