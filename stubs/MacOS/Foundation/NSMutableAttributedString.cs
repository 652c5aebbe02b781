// Stand-in for Foundation (macOS host, not available here): an attributed string that can be edited.
using System;
using System.Collections.Generic;
using AppKit;

namespace Foundation
{
	public class NSMutableAttributedString : NSAttributedString
	{
		public NSMutableAttributedString() { }

		public NSMutableAttributedString(string str) : base(str) { }

		public NSMutableAttributedString(string str, NSDictionary attributes) : base(str, attributes) { }

		public NSMutableAttributedString(string str, NSStringAttributes attributes) : base(str, attributes) { }

		public NSMutableAttributedString(NSAttributedString other) : base(other) { }

		public void AddAttribute(NSString attributeName, NSObject value, NSRange range) =>
			AddAttributes(new NSDictionary(attributeName, value), range);

		public void AddAttributes(NSDictionary attrs, NSRange range)
		{
			if (attrs != null && range.Length > 0)
				Runs.Add(((int)range.Location, (int)range.Length, attrs));
		}

		public void AddAttributes(NSStringAttributes attrs, NSRange range) => AddAttributes(attrs?.Dictionary, range);

		public void Append(NSAttributedString attrString)
		{
			var offset = Text.Length;
			Text += attrString.Value;
			foreach (var r in attrString.RunsOf())
				Runs.Add((r.Start + offset, r.Length, r.Attributes));
		}

		/// <summary>
		/// The rest arguments are ignored; Xamarin's overload appends each of them too.
		/// </summary>
		public void Append(NSAttributedString attrString, params object[] args) => Append(attrString);

		public void Insert(NSAttributedString attrString, nint location)
		{
			var tail = Substring(location, Text.Length - location);
			DeleteRange(new NSRange(location, Text.Length - location));
			Append(attrString);
			Append(tail);
		}

		public void Replace(NSRange range, NSAttributedString value)
		{
			var tail = Substring(range.Location + range.Length, Text.Length - (range.Location + range.Length));
			DeleteRange(new NSRange(range.Location, Text.Length - range.Location));
			Append(value);
			Append(tail);
		}

		/// <summary>
		/// The new text gets no attributes, whereas the host gives it those of the first replaced
		/// character (or of a neighbour when the range is empty).
		/// </summary>
		public void Replace(NSRange range, string newValue) => Replace(range, new NSAttributedString(newValue));

		public void DeleteRange(NSRange range) => RemoveRange(range, true);

		public void SetString(NSAttributedString attrString)
		{
			Text = string.Empty;
			Runs.Clear();
			Append(attrString);
		}

		/// <summary>Clears the runs over <paramref name="range"/>; when <paramref name="removeText"/>, also cuts the text out.</summary>
		void RemoveRange(NSRange range, bool removeText)
		{
			int a = (int)range.Location, b = (int)(range.Location + range.Length);
			var kept = new List<(int Start, int Length, NSDictionary Attributes)>();
			foreach (var r in Runs)
			{
				int s = r.Start, e = r.Start + r.Length;
				if (s < a)
					kept.Add((s, Math.Min(e, a) - s, r.Attributes));
				if (e > b)
				{
					var start = Math.Max(s, b);
					kept.Add((removeText ? start - (b - a) : start, e - start, r.Attributes));
				}
			}
			Runs.Clear();
			Runs.AddRange(kept);
			if (removeText)
				Text = Text.Remove(a, b - a);
		}
	}
}
