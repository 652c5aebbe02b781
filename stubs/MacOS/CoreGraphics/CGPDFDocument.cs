// Stand-in for CoreGraphics (macOS host, not available here): a PDF document; its pages and their media boxes are read from the file's objects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace CoreGraphics
{
	public class CGPDFDocument : IDisposable
	{
		static readonly Regex PageObject = new Regex(@"/Type\s*/Page(?![s\w])", RegexOptions.Compiled);
		static readonly Regex MediaBox = new Regex(@"/MediaBox\s*\[\s*([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s*\]", RegexOptions.Compiled);

		readonly List<CGRect> _mediaBoxes = new List<CGRect>();

		public CGPDFDocument(CGDataProvider provider)
		{
			var text = Encoding.Latin1.GetString(provider.CopyData());
			var defaultBox = new CGRect(0, 0, 612, 792);
			var first = MediaBox.Match(text);
			if (first.Success)
				defaultBox = Box(first);
			foreach (Match page in PageObject.Matches(text))
			{
				// The page dictionary runs to the next "endobj"; its own MediaBox wins over the inherited one.
				var end = text.IndexOf("endobj", page.Index, StringComparison.Ordinal);
				var start = text.LastIndexOf(" obj", page.Index, StringComparison.Ordinal);
				var dict = text.Substring(Math.Max(start, 0), (end < 0 ? text.Length : end) - Math.Max(start, 0));
				var own = MediaBox.Match(dict);
				_mediaBoxes.Add(own.Success ? Box(own) : defaultBox);
			}
		}

		static CGRect Box(Match m)
		{
			double V(int i) => double.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture);
			return new CGRect(V(1), V(2), V(3) - V(1), V(4) - V(2));
		}

		public nint Pages => _mediaBoxes.Count;

		/// <summary>Page by 1-based number, or null when out of range.</summary>
		public CGPDFPage GetPage(nint page) => page >= 1 && page <= _mediaBoxes.Count ? new CGPDFPage(this, page, _mediaBoxes[(int)page - 1]) : null;

		public void Dispose() { }
	}
}
