// Stand-in for CoreGraphics (macOS host, not available here): the boxes of a PDF page.
namespace CoreGraphics
{
	public enum CGPDFBox
	{
		Media, Crop, Bleed, Trim, Art,
	}
}
