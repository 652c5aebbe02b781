// Stand-in for AppKit (macOS host, not available here): NSParagraphStyle, alignment and spacing of a paragraph.
using System;
using Foundation;

namespace AppKit
{
    public class NSParagraphStyle : NSObject
    {
        public NSParagraphStyle() { }
        public NSParagraphStyle(IntPtr handle) : base(handle) { }
        protected NSParagraphStyle(NSObjectFlag t) : base(t) { }

        public static NSParagraphStyle DefaultParagraphStyle => new NSParagraphStyle();

        public virtual NSTextAlignment Alignment { get; set; } = NSTextAlignment.Natural;
        public virtual NSLineBreakMode LineBreakMode { get; set; } = NSLineBreakMode.ByWordWrapping;
        public virtual nfloat LineSpacing { get; set; }
        public virtual nfloat ParagraphSpacing { get; set; }
        public virtual nfloat ParagraphSpacingBefore { get; set; }
        public virtual nfloat LineHeightMultiple { get; set; }
        public virtual nfloat MinimumLineHeight { get; set; }
        public virtual nfloat MaximumLineHeight { get; set; }
        public virtual nfloat FirstLineHeadIndent { get; set; }
        public virtual nfloat HeadIndent { get; set; }
        public virtual nfloat TailIndent { get; set; }

        public override NSObject MutableCopy()
        {
            var copy = new NSMutableParagraphStyle();
            copy.Alignment = Alignment;
            copy.LineBreakMode = LineBreakMode;
            copy.LineSpacing = LineSpacing;
            copy.ParagraphSpacing = ParagraphSpacing;
            copy.ParagraphSpacingBefore = ParagraphSpacingBefore;
            copy.LineHeightMultiple = LineHeightMultiple;
            copy.MinimumLineHeight = MinimumLineHeight;
            copy.MaximumLineHeight = MaximumLineHeight;
            copy.FirstLineHeadIndent = FirstLineHeadIndent;
            copy.HeadIndent = HeadIndent;
            copy.TailIndent = TailIndent;
            return copy;
        }
    }
}
