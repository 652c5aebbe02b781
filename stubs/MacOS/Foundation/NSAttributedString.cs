// Stand-in for Foundation (macOS host, not available here): a string with attribute runs; measuring uses the font's point size (no glyph metrics here).
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;

namespace Foundation
{
	public class NSAttributedString : NSObject
	{
		/// <summary>Attribute runs: each covers [Start, Start+Length) of Value.</summary>
		protected readonly List<(int Start, int Length, NSDictionary Attributes)> Runs = new List<(int, int, NSDictionary)>();

		protected string Text = string.Empty;

		public NSAttributedString() { }

		public NSAttributedString(string str) { Text = str ?? string.Empty; }

		public NSAttributedString(string str, NSDictionary attributes) : this(str)
		{
			if (attributes != null && Text.Length > 0)
				Runs.Add((0, Text.Length, attributes));
		}

		public NSAttributedString(string str, NSStringAttributes attributes) : this(str, attributes?.Dictionary) { }

		public NSAttributedString(string str, NSFont font = null, NSColor foregroundColor = null, NSColor backgroundColor = null,
			NSColor strokeColor = null, NSColor underlineColor = null, NSParagraphStyle paragraphStyle = null,
			float strokeWidth = 0, NSUnderlineStyle underlineStyle = NSUnderlineStyle.None) : this(str, Attributes(font, foregroundColor,
				backgroundColor, strokeColor, underlineColor, paragraphStyle, strokeWidth, underlineStyle)) { }

		public NSAttributedString(NSAttributedString other)
		{
			Text = other.Text;
			Runs.AddRange(other.Runs);
		}

		static NSDictionary Attributes(NSFont font, NSColor foregroundColor, NSColor backgroundColor, NSColor strokeColor,
			NSColor underlineColor, NSParagraphStyle paragraphStyle, float strokeWidth, NSUnderlineStyle underlineStyle)
		{
			var d = new NSMutableDictionary();
			if (font != null) d[NSStringAttributeKey.Font] = font;
			if (foregroundColor != null) d[NSStringAttributeKey.ForegroundColor] = foregroundColor;
			if (backgroundColor != null) d[NSStringAttributeKey.BackgroundColor] = backgroundColor;
			if (strokeColor != null) d[NSStringAttributeKey.StrokeColor] = strokeColor;
			if (underlineColor != null) d[NSStringAttributeKey.UnderlineColor] = underlineColor;
			if (paragraphStyle != null) d[NSStringAttributeKey.ParagraphStyle] = paragraphStyle;
			if (strokeWidth != 0) d[NSStringAttributeKey.StrokeWidth] = NSNumber.FromFloat(strokeWidth);
			if (underlineStyle != NSUnderlineStyle.None) d[NSStringAttributeKey.UnderlineStyle] = NSNumber.FromInt32((int)underlineStyle);
			return d;
		}

		public string Value => Text;

		public nint Length => Text.Length;

		public override string Description => Text;

		public override string ToString() => Text;

		/// <summary>The attributes in force at <paramref name="location"/> (later runs win) and the run's range.</summary>
		public NSDictionary GetAttributes(nint location, out NSRange effectiveRange)
		{
			var d = new NSMutableDictionary();
			effectiveRange = new NSRange(0, Text.Length);
			foreach (var run in Runs.Where(r => location >= r.Start && location < r.Start + r.Length))
			{
				foreach (var kv in run.Attributes)
					d[kv.Key] = kv.Value;
				effectiveRange = new NSRange(run.Start, run.Length);
			}
			return d;
		}

		public NSAttributedString Substring(nint start, nint len)
		{
			var s = new NSAttributedString(Text.Substring((int)start, (int)len));
			foreach (var r in Runs)
			{
				var a = Math.Max(r.Start, (int)start);
				var b = Math.Min(r.Start + r.Length, (int)(start + len));
				if (b > a)
					s.Runs.Add((a - (int)start, b - a, r.Attributes));
			}
			return s;
		}

		internal IEnumerable<(int Start, int Length, NSDictionary Attributes)> RunsOf() => Runs.ToArray();

		nfloat FontSize(int index)
		{
			var font = GetAttributes(index, out _)[NSStringAttributeKey.Font] as NSFont;
			// Without a font attribute this uses 13 points, while the host's default font is 12
			// points.
			return font != null ? font.PointSize : 13;
		}

		/// <summary>Size of the text on one line per paragraph: half an em a character, 1.2 em a line.</summary>
		public CGSize Size => Measure(nfloat.MaxValue);

		/// <summary>Nothing is drawn here.</summary>
		public void DrawString(CGRect rect) { }

		public CGRect BoundingRectWithSize(CGSize size, NSStringDrawingOptions options)
		{
			var measured = Measure(options.HasFlag(NSStringDrawingOptions.UsesLineFragmentOrigin) ? size.Width : nfloat.MaxValue);
			return new CGRect(CGPoint.Empty, measured);
		}

		CGSize Measure(nfloat maxWidth)
		{
			double width = 0, height = 0, lineWidth = 0, lineHeight = 0;
			for (var i = 0; i <= Text.Length; i++)
			{
				var end = i == Text.Length || Text[i] == '\n';
				var em = (double)FontSize(Math.Min(i, Math.Max(Text.Length - 1, 0)));
				if (!end)
				{
					var w = em * 0.5;
					if (lineWidth > 0 && lineWidth + w > maxWidth)
					{
						width = Math.Max(width, lineWidth);
						height += lineHeight;
						lineWidth = 0;
					}
					lineWidth += w;
				}
				lineHeight = Math.Max(lineHeight, em * 1.2);
				if (end)
				{
					width = Math.Max(width, lineWidth);
					height += lineHeight;
					lineWidth = 0;
					lineHeight = 0;
				}
			}
			return new CGSize(Math.Ceiling(width), Math.Ceiling(height));
		}
	}
}
