// Stand-in for AppKit (macOS host, not available here): NSMutableParagraphStyle, a paragraph style that can be changed.
using System;
using Foundation;

namespace AppKit
{
    public class NSMutableParagraphStyle : NSParagraphStyle
    {
        public NSMutableParagraphStyle() { }
        public NSMutableParagraphStyle(IntPtr handle) : base(handle) { }
        protected NSMutableParagraphStyle(NSObjectFlag t) : base(t) { }

        public virtual void SetParagraphStyle(NSParagraphStyle obj)
        {
            if (obj == null)
                return;
            var copy = (NSParagraphStyle)obj.MutableCopy();
            Alignment = copy.Alignment;
            LineBreakMode = copy.LineBreakMode;
            LineSpacing = copy.LineSpacing;
            ParagraphSpacing = copy.ParagraphSpacing;
            ParagraphSpacingBefore = copy.ParagraphSpacingBefore;
            LineHeightMultiple = copy.LineHeightMultiple;
            MinimumLineHeight = copy.MinimumLineHeight;
            MaximumLineHeight = copy.MaximumLineHeight;
            FirstLineHeadIndent = copy.FirstLineHeadIndent;
            HeadIndent = copy.HeadIndent;
            TailIndent = copy.TailIndent;
        }
    }
}
