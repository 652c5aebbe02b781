// Stand-in for AppKit (macOS host, not available here): NSFont keeps its name and size; metrics are computed from the size.
using System;
using Foundation;

namespace AppKit
{
	public class NSFont : NSObject
	{
		public const string SystemFontName = ".AppleSystemUIFont";

		protected NSFont(string fontName, nfloat fontSize)
		{
			FontName = fontName;
			PointSize = fontSize;
		}

		/// <summary>The font of that name and size; null for a missing name, as AppKit answers for an unknown font.</summary>
		public static NSFont FromFontName(string fontName, nfloat fontSize) => string.IsNullOrEmpty(fontName) ? null : new NSFont(fontName, fontSize);
		public static NSFont SystemFontOfSize(nfloat fontSize) => new NSFont(SystemFontName, fontSize);
		public static NSFont SystemFontOfSize(nfloat fontSize, nfloat weight) => new NSFont(SystemFontName, fontSize) { Weight = weight };
		public static NSFont BoldSystemFontOfSize(nfloat fontSize) => new NSFont(SystemFontName + "-Bold", fontSize) { Weight = 0.4f };
		public static nfloat SystemFontSize => 13;

		public virtual string FontName { get; }
		public virtual string FamilyName => FontName?.Split('-')[0];
		public virtual string DisplayName => FontName;
		public virtual nfloat PointSize { get; }
		public nfloat Weight { get; private set; }

		public override bool Equals(NSObject other) => other is NSFont f && f.FontName == FontName && f.PointSize == PointSize;
		public override int GetHashCode() => HashCode.Combine(FontName, (double)PointSize);
		public override string Description => $"{FontName} {PointSize}pt";
	}
}
