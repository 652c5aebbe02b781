// Stand-in for CoreGraphics (macOS host, not available here): one page of a PDF document with its media box.
using System;

namespace CoreGraphics
{
	public class CGPDFPage : IDisposable
	{
		readonly CGRect _mediaBox;

		internal CGPDFPage(CGPDFDocument document, nint pageNumber, CGRect mediaBox)
		{
			Document = document;
			PageNumber = pageNumber;
			_mediaBox = mediaBox;
		}

		public CGPDFDocument Document { get; }

		public nint PageNumber { get; }

		public CGRect GetBoxRect(CGPDFBox box) => _mediaBox;

		public void Dispose() { }
	}
}
