// Stand-in for AppKit (macOS host, not available here): NSButton, a push/toggle/check button.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSButton : NSControl
    {
        public NSButton() { }
        public NSButton(CGRect frameRect) : base(frameRect) { }
        public NSButton(IntPtr handle) : base(handle) { }
        public NSButton(NSCoder coder) : base(coder) { }
        protected NSButton(NSObjectFlag t) : base(t) { }

        protected override NSCell CreateCell() => new NSButtonCell();

        private NSButtonType _buttonType;

        public virtual string Title { get; set; } = string.Empty;
        public virtual NSImage Image { get; set; }
        public virtual bool Bordered { get; set; } = true;
        public virtual bool Transparent { get; set; }
        public virtual NSBezelStyle BezelStyle { get; set; }
        public virtual string KeyEquivalent { get; set; } = string.Empty;
        public virtual NSCellStateValue State { get => Cell.State; set => Cell.State = value; }
        /// <summary>Whether what the button removes is kept on this machine, and whether it is a list of favourites.</summary>
        public virtual bool IsLocallySaved { get; set; }
        public virtual bool IsFavoriteList { get; set; }
        public override string StringValue { get => Title; set => Title = value ?? string.Empty; }

        public virtual void SetButtonType(NSButtonType aType) => _buttonType = aType;

        /// <summary>A click: toggle/switch/radio buttons change their state, then Activated is raised.</summary>
        public override void PerformClick(NSObject sender)
        {
            if (!Enabled)
                return;
            switch (_buttonType)
            {
                case NSButtonType.PushOnPushOff:
                case NSButtonType.Toggle:
                case NSButtonType.Switch:
                case NSButtonType.OnOff:
                    State = State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
                    break;
                case NSButtonType.Radio:
                    State = NSCellStateValue.On;
                    break;
            }
            OnActivated();
        }
    }
}
