// Stand-in for AppKit (macOS host, not available here): NSImage keeps its name, source and size; nothing is decoded or drawn.
using System;
using System.Collections.Generic;
using System.IO;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSImage : NSObject
	{
		private static readonly Dictionary<string, NSImage> _named = new Dictionary<string, NSImage>();

		public NSImage() { }
		public NSImage(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSImage(NSCoder coder) : this() { }
		public NSImage(CGSize aSize) : this() { Size = aSize; }
		public NSImage(string fileName) : this() { FilePath = fileName; Name = Path.GetFileNameWithoutExtension(fileName ?? string.Empty); }
		public NSImage(NSData data) : this() { Data = data; }
		public NSImage(NSUrl url) : this() { FilePath = url?.Path; }
		public NSImage(CGImage cgImage, CGSize size) : this() { CGImage = cgImage; Size = size; }

		/// <summary>The image of that name from the app's resources (one shared instance per name), null for an empty name.</summary>
		public static NSImage ImageNamed(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			lock (_named) {
				if (!_named.TryGetValue(name, out var image))
					_named[name] = image = new NSImage { Name = Path.GetFileNameWithoutExtension(name) };
				return image;
			}
		}

		public virtual string Name { get; set; }
		public string FilePath { get; }
		public NSData Data { get; }
		public CGImage CGImage { get; }
		public virtual CGSize Size { get; set; }
		public virtual bool Template { get; set; }
		public virtual bool IsValid => true;

		private readonly List<NSImageRep> _representations = new List<NSImageRep>();

		/// <summary>The image's representations: those added, else one of its size.</summary>
		public virtual NSImageRep[] Representations() => _representations.Count > 0 ? _representations.ToArray() : new[] { new NSImageRep { Size = Size } };

		public virtual void AddRepresentation(NSImageRep imageRep) => _representations.Add(imageRep);

		public virtual void LockFocus() { }
		public virtual void UnlockFocus() { }
		public virtual void Draw(CGRect rect) { }
		public virtual void Draw(CGRect dstSpacePortionRect, CGRect srcSpacePortionRect, NSCompositingOperation op, nfloat requestedAlpha) { }
		public virtual void Draw(CGRect dstSpacePortionRect, CGRect fromRect, NSCompositingOperation op, nfloat requestedAlpha, bool respectContextIsFlipped, NSDictionary hints) { }
	}

	public enum NSCompositingOperation : ulong { Clear = 0, Copy = 1, SourceOver = 2, SourceIn = 3, SourceAtop = 5, DestinationOver = 7 }
}
