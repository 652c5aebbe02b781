// Stand-in for CoreImage (macOS host, not available here): CIFilter, an image filter with named inputs (nothing is rendered here).
using System;
using System.Collections.Generic;
using Foundation;

namespace CoreImage
{
	public class CIFilter : NSObject
	{
		private readonly Dictionary<string, NSObject> _inputs = new Dictionary<string, NSObject>();

		protected CIFilter(string name) { Name = name; }

		public static CIFilter FromName(string name) => new CIFilter(name);

		public string Name { get; }

		public NSObject this[string key]
		{
			get => _inputs.TryGetValue(key, out var value) ? value : null;
			set => _inputs[key] = value;
		}
	}
}
