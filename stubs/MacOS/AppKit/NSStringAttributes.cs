// Stand-in for AppKit (macOS host, not available here): NSStringAttributes, typed access to an attributed string's attribute dictionary.
using System;
using Foundation;

namespace AppKit
{
    public class NSStringAttributes
    {
        public NSStringAttributes() : this(new NSMutableDictionary()) { }
        public NSStringAttributes(NSDictionary dictionary) { Dictionary = dictionary as NSMutableDictionary ?? CopyOf(dictionary); }

        public NSMutableDictionary Dictionary { get; }

        public NSFont Font { get => Get<NSFont>(NSStringAttributeKey.Font); set => Set(NSStringAttributeKey.Font, value); }
        public NSColor ForegroundColor { get => Get<NSColor>(NSStringAttributeKey.ForegroundColor); set => Set(NSStringAttributeKey.ForegroundColor, value); }
        public NSColor BackgroundColor { get => Get<NSColor>(NSStringAttributeKey.BackgroundColor); set => Set(NSStringAttributeKey.BackgroundColor, value); }
        public NSColor StrokeColor { get => Get<NSColor>(NSStringAttributeKey.StrokeColor); set => Set(NSStringAttributeKey.StrokeColor, value); }
        public NSColor UnderlineColor { get => Get<NSColor>(NSStringAttributeKey.UnderlineColor); set => Set(NSStringAttributeKey.UnderlineColor, value); }
        public NSParagraphStyle ParagraphStyle { get => Get<NSParagraphStyle>(NSStringAttributeKey.ParagraphStyle); set => Set(NSStringAttributeKey.ParagraphStyle, value); }
        public NSObject Link { get => Get<NSObject>(NSStringAttributeKey.Link); set => Set(NSStringAttributeKey.Link, value); }
        public int? UnderlineStyle { get => GetInt(NSStringAttributeKey.UnderlineStyle); set => Set(NSStringAttributeKey.UnderlineStyle, value.HasValue ? NSNumber.FromInt32(value.Value) : null); }
        public float? StrokeWidth { get => GetFloat(NSStringAttributeKey.StrokeWidth); set => Set(NSStringAttributeKey.StrokeWidth, value.HasValue ? NSNumber.FromFloat(value.Value) : null); }
        public float? KerningAdjustment { get => GetFloat(NSStringAttributeKey.KerningAdjustment); set => Set(NSStringAttributeKey.KerningAdjustment, value.HasValue ? NSNumber.FromFloat(value.Value) : null); }

        private T Get<T>(NSString key) where T : NSObject => Dictionary.TryGetValue(key, out var value) ? value as T : null;
        private int? GetInt(NSString key) => Get<NSNumber>(key)?.Int32Value;
        private float? GetFloat(NSString key) => Get<NSNumber>(key)?.FloatValue;

        private void Set(NSString key, NSObject value)
        {
            if (value == null)
                Dictionary.Remove(key);
            else
                Dictionary[key] = value;
        }

        private static NSMutableDictionary CopyOf(NSDictionary dictionary)
        {
            var copy = new NSMutableDictionary();
            if (dictionary != null)
                foreach (var kv in dictionary)
                    copy[kv.Key] = kv.Value;
            return copy;
        }
    }
}
