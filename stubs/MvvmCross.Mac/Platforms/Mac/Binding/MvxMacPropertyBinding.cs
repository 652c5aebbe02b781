// Stand-in for MvvmCross's Mac platform (not served): the names of the Mac target bindings.
namespace MvvmCross.Platforms.Mac.Binding
{
    /// <summary>
    /// Lists only some of the binding names MvvmCross's own Mac class defines.
    /// </summary>
    public static class MvxMacPropertyBinding
    {
        public const string NSView_Visible = "Visible";
        public const string NSView_Visibility = "Visibility";
        public const string NSView_Hidden = "Hidden";
        public const string NSControl_Activated = "Activated";
        public const string NSTextField_StringValue = "StringValue";
        public const string NSButton_State = "State";
        public const string NSSlider_DoubleValue = "DoubleValue";
        public const string NSSlider_IntValue = "IntValue";
        public const string NSSlider_FloatValue = "FloatValue";
        public const string NSSegmentedControl_SelectedSegment = "SelectedSegment";
        public const string NSImageView_Image = "Image";
    }
}
