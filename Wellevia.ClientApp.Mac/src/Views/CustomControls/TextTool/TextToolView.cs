/*
 * Native macOS text tool bar made of a text field whose edits are copied into the Forms element's
 * TextEntry.Text, a size slider with a label, and eight colour swatches, one of which shows a
 * border. CreateView sets the slider's range, then its value and label, then the colour. Swatch
 * clicks come through TexToolBox.ColorChosen into ColorChanged, which hides all borders before
 * SetChosenColor shows the matching one and raises ColorChosenChanged. Slider moves reach
 * ValueChanged through its exported action and are raised as SliderPositionChanged. When the view
 * leaves its window, the swatch handlers are removed and every outlet is disposed.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.Helpers.Models;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Mac.Views.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;
using Color = Xamarin.Forms.Color;
using Window = AppKit.NSWindow;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.TextTool
{
    [Register("TextToolView")]
    public class TextToolViewControl : CustomViewBase<TextToolViewControl>
    {
        #region Consts

        /// <summary>
        /// ValueChanged is exported under this selector, so a slider action that names it reaches
        /// that method.
        /// </summary>
        private const string _selectorAction = "ValueChanged:";
        /// <summary>
        /// Slider positions are text sizes divided by this: size 24 sits at slider value 6.
        /// </summary>
        private const int FontSizeMultiplier = 4;

        #endregion

        #region Events

        public event EventHandler<SliderPositionArgs> SliderPositionChanged;
        public event EventHandler<ColorChosenArgs> ColorChosenChanged;
        public event EventHandler TextEntryFinished;

        #endregion
        #region Constructors

        /// <summary>
        /// The control of a text tool bar: the text typed goes into the bar's text entry.
        /// </summary>
        public TextToolViewControl(Wellevia.ClientApp.ScoreViewer.Controls.TextToolView element) : base()
        {
            // A null TextEntry.Text starts the field empty.
            TextEntryView = new NSTextField { StringValue = element.TextEntry.Text ?? string.Empty };
            // The whole string is copied back on each edit. The copy runs only from field to
            // element, so later changes to element.TextEntry.Text do not reach the field through
            // this code.
            TextEntryView.Changed += (sender, e) => element.TextEntry.Text = TextEntryView.StringValue;
        }

        #endregion

        /// <summary>
        /// The native field the text is typed in.
        /// </summary>
        public NSTextField TextEntryView { get; }

        #region Public Methods
        /// <summary>
        /// The controls show the text's size range, its size and its colour.
        /// </summary>
        public void CreateView(Wellevia.ClientApp.ScoreViewer.Controls.TextCreationModel model)
        {
            // SetupSlider already places the knob at TextSize; SetSliderTick sets the same value
            // again and also writes the size label.
            SetupControls(model.MinTextSize, model.MaxTextSize, model.TextSize);
            SetSliderTick(model.TextSize);
            // This runs without ResetBorders, so any border already shown stays visible; it also
            // raises ColorChosenChanged for the model's colour when that colour is one of the
            // eight.
            SetChosenColor(model.TextColor);
        }

        public void SetupControls(double minTextSize, double maxTextSize, double textSize)
        {
            // All three values are text sizes; TextToolSlider divides them by 4 itself, the same
            // factor as FontSizeMultiplier.
            TextSliderV.SetupSlider(minTextSize, maxTextSize, textSize);
        }

        #endregion
        #region Event Handlers

        /// <summary>
        /// Carries no data: subscribers read the text from TextEntryView or from the element it
        /// writes to.
        /// </summary>
        private void FinishTextEntryButton_Activated(object sender, EventArgs e)
        {
            TextEntryFinished?.Invoke(this, EventArgs.Empty);
        }

        public void SetSliderTick(double tickValue)
        {
            // Example: a tickValue of 18.5 puts the slider at 4.625 and the label at "18", because
            // the cast truncates.
            TextSliderV.DoubleValue = tickValue / FontSizeMultiplier;
            SizeLbl.StringValue = ((int)tickValue).ToString();
        }

        public void SetChosenColor(Color chosenColor)
        {
            // Equals needs an exact match on the colour values, so only these eight colours show a
            // border.
            if (Equals(chosenColor, Color.Black))
                BlackBorder.Hidden = false;
            else if (Equals(chosenColor, Color.White))
                WhiteGreyBorder.Hidden = false;
            else if (Equals(chosenColor, Color.FromHex("B8B8B8")))
                PinkishGreyBorder.Hidden = false;
            else if (Equals(chosenColor, Color.FromHex("F44E5B")))
                ImolaRedBorder.Hidden = false;
            else if (Equals(chosenColor, Color.FromHex("F7941E")))
                OrangeBorder.Hidden = false;
            else if (Equals(chosenColor, Color.FromHex("F9EC31")))
                YellowBorder.Hidden = false;
            else if (Equals(chosenColor, Color.FromHex("74D04D")))
                GreenBorder.Hidden = false;
            else if (Equals(chosenColor, Color.FromHex("00AEEF")))
                BlueBorder.Hidden = false;
            else

                return;

            // Reached only after a border was shown; an unmatched colour returns earlier, so
            // listeners are never told of it.
            ColorChosenChanged?.Invoke(this, new ColorChosenArgs(new Wellevia.ClientApp.ScoreViewer.Controls.TextColorItem(chosenColor)));
        }

        #endregion
        #region Actions

        /// <summary>
        /// Routes each swatch's ColorChosen to ColorChanged; keep this list and the one in
        /// UnsubscribeEventHandlers identical so that all eight are removed again.
        /// </summary>
        private void SubscribeEventHandlers()
        {
            WhiteColor.ColorChosen += ColorChanged;
            PinkishGreyColor.ColorChosen += ColorChanged;
            ImolaRedColor.ColorChosen += ColorChanged;
            OrangeColor.ColorChosen += ColorChanged;
            YellowColor.ColorChosen += ColorChanged;
            GreenColor.ColorChosen += ColorChanged;
            BlueColor.ColorChosen += ColorChanged;
            BlackColor.ColorChosen += ColorChanged;
        }

        private void UnsubscribeEventHandlers()
        {
            WhiteColor.ColorChosen -= ColorChanged;
            PinkishGreyColor.ColorChosen -= ColorChanged;
            ImolaRedColor.ColorChosen -= ColorChanged;
            OrangeColor.ColorChosen -= ColorChanged;
            YellowColor.ColorChosen -= ColorChanged;
            GreenColor.ColorChosen -= ColorChanged;
            BlueColor.ColorChosen -= ColorChanged;
            BlackColor.ColorChosen -= ColorChanged;
        }

        #endregion
        #region Global Events

        private void ColorChanged(object sender, EventArgs e)
        {
            // Only TexToolBox swatches are subscribed to ColorChanged, so the cast holds for every
            // call that comes through these subscriptions.
            var boxObject = (TexToolBox)sender;

            // Borders are cleared first because SetChosenColor only shows a border and never hides
            // one.
            ResetBorders();
            // The swatch's NSColor fill is converted to a Forms colour, which must equal one of
            // the eight listed in SetChosenColor; otherwise no border appears and no event is
            // raised.
            SetChosenColor(boxObject.FillColor.ToColor());
        }

        private void ResetBorders()
        {
            BlackBorder.Hidden = true;
            WhiteGreyBorder.Hidden = true;
            PinkishGreyBorder.Hidden = true;
            ImolaRedBorder.Hidden = true;
            OrangeBorder.Hidden = true;
            YellowBorder.Hidden = true;
            GreenBorder.Hidden = true;
            BlueBorder.Hidden = true;
        }

        #endregion
        #region Slider Event Handlers

        [Action(_selectorAction)]
        void ValueChanged(NSObject sender)
        {
            var slider = (NSSlider)sender;
            // Values under 1, which are text sizes under 4, are dropped without raising
            // SliderPositionChanged.
            if (slider.DoubleValue < 1)
                return;

            // The raw slider value goes through NearestTickPositionHelper.Calculate and the result
            // travels in the event args; it is not multiplied back by FontSizeMultiplier here.
            SliderPositionChanged?.Invoke(this,
                new SliderPositionArgs(NearestTickPositionHelper.Calculate(slider.DoubleValue)));
        }

        #endregion


        public override void ViewWillMoveToWindow(NSWindow newWindow)
        {
            // A null window means the view is leaving the screen. Handlers are removed before the
            // outlets are released because UnsubscribeEventHandlers reads the swatch outlets that
            // ReleaseDesignerOutlets sets to null. After this, CreateView, SetSliderTick and
            // SetChosenColor must not be called on this instance.
            if (newWindow == null)
            {
                UnsubscribeEventHandlers();
                ReleaseDesignerOutlets();
            }
        }

        #region Outlets

        /// <summary>
        /// Each colour pairs a TexToolBox swatch that takes the click with an NSBox border that
        /// SetChosenColor shows and ResetBorders hides.
        /// </summary>
        [Outlet]
        AppKit.NSBox BlackBorder { get; set; }

        [Outlet]
        TexToolBox BlackColor { get; set; }

        [Outlet]
        AppKit.NSBox BlueBorder { get; set; }

        [Outlet]
        TexToolBox BlueColor { get; set; }

        [Outlet]
        AppKit.NSButton FinishTextEntryButton { get; set; }

        [Outlet]
        AppKit.NSBox GreenBorder { get; set; }

        [Outlet]
        TexToolBox GreenColor { get; set; }

        [Outlet]
        AppKit.NSBox ImolaRedBorder { get; set; }

        [Outlet]
        TexToolBox ImolaRedColor { get; set; }

        [Outlet]
        AppKit.NSBox OrangeBorder { get; set; }

        [Outlet]
        TexToolBox OrangeColor { get; set; }

        [Outlet]
        AppKit.NSBox PinkishGreyBorder { get; set; }

        [Outlet]
        TexToolBox PinkishGreyColor { get; set; }

        [Outlet]
        AppKit.NSTextField SizeLbl { get; set; }

        [Outlet]
        TextToolSlider TextSliderV { get; set; }

        [Outlet]
        TexToolBox WhiteColor { get; set; }

        [Outlet]
        AppKit.NSBox WhiteGreyBorder { get; set; }

        [Outlet]
        AppKit.NSBox YellowBorder { get; set; }

        [Outlet]
        TexToolBox YellowColor { get; set; }

        /// <summary>
        /// Disposes and nulls each outlet; because of the null checks, a second call finds nothing
        /// to do.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (BlackBorder != null)
            {
                BlackBorder.Dispose();
                BlackBorder = null;
            }

            if (BlackColor != null)
            {
                BlackColor.Dispose();
                BlackColor = null;
            }

            if (BlueBorder != null)
            {
                BlueBorder.Dispose();
                BlueBorder = null;
            }

            if (BlueColor != null)
            {
                BlueColor.Dispose();
                BlueColor = null;
            }

            if (FinishTextEntryButton != null)
            {
                FinishTextEntryButton.Dispose();
                FinishTextEntryButton = null;
            }

            if (GreenBorder != null)
            {
                GreenBorder.Dispose();
                GreenBorder = null;
            }

            if (GreenColor != null)
            {
                GreenColor.Dispose();
                GreenColor = null;
            }

            if (ImolaRedBorder != null)
            {
                ImolaRedBorder.Dispose();
                ImolaRedBorder = null;
            }

            if (ImolaRedColor != null)
            {
                ImolaRedColor.Dispose();
                ImolaRedColor = null;
            }

            if (OrangeBorder != null)
            {
                OrangeBorder.Dispose();
                OrangeBorder = null;
            }

            if (OrangeColor != null)
            {
                OrangeColor.Dispose();
                OrangeColor = null;
            }

            if (PinkishGreyBorder != null)
            {
                PinkishGreyBorder.Dispose();
                PinkishGreyBorder = null;
            }

            if (PinkishGreyColor != null)
            {
                PinkishGreyColor.Dispose();
                PinkishGreyColor = null;
            }

            if (SizeLbl != null)
            {
                SizeLbl.Dispose();
                SizeLbl = null;
            }

            if (TextSliderV != null)
            {
                TextSliderV.Dispose();
                TextSliderV = null;
            }

            if (WhiteColor != null)
            {
                WhiteColor.Dispose();
                WhiteColor = null;
            }

            if (WhiteGreyBorder != null)
            {
                WhiteGreyBorder.Dispose();
                WhiteGreyBorder = null;
            }

            if (YellowBorder != null)
            {
                YellowBorder.Dispose();
                YellowBorder = null;
            }

            if (YellowColor != null)
            {
                YellowColor.Dispose();
                YellowColor = null;
            }
        }

        #endregion
    }

    /// <summary>
    /// NSSlider whose values are text sizes divided by 4, with tick marks kept below the bar.
    /// </summary>
    [Register("TextToolSlider")]
    public class TextToolSlider : NSSlider
    {
        #region Constructors
        public TextToolSlider()
        {
        }

        /// <summary>
        /// The handle, coder and flag constructors let the native runtime create this slider from
        /// an archived interface or wrap an existing native object.
        /// </summary>
        protected internal TextToolSlider(IntPtr handle) : base(handle)
        {

        }

        public TextToolSlider(NSCoder coder):base(coder)
        {
        }

        protected TextToolSlider(NSObjectFlag t) : base(t)
        {
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Minimum, maximum, then value. Example: min 8, max 72 and size 24 give a range of 2 to 18
        /// with the knob at 6.
        /// </summary>
        public void SetupSlider(double minTextSize, double maxTextSize, double textSize)
        {
            MinValue = minTextSize/4;
            MaxValue = maxTextSize / 4;
            DoubleValue = textSize/4;
        }

        #endregion

        public override nint TickMarksCount
        {
            set
            {
                // Setting the current count again returns early and leaves the position and value
                // options untouched.
                if (TickMarksCount == value)
                    return;

                // Each new count puts the marks below the bar and lets the knob stop between
                // marks.
                TickMarkPosition = NSTickMarkPosition.Below;
                AllowsTickMarkValuesOnly = false;

                base.TickMarksCount = value;
            }
        }
    }

    /// <summary>
    /// Colour swatch box that reports a click as ColorChosen with empty args; ColorChanged reads
    /// FillColor from the sender.
    /// </summary>
    [Register("TexToolBox")]
    public class TexToolBox : NSBox
    {
        public event EventHandler ColorChosen;

        #region Constructors
        public TexToolBox()
        {
        }

        protected internal TexToolBox(IntPtr handle) : base(handle)
        {
        }

        public TexToolBox(NSCoder coder):base(coder)
        {

        }

        protected TexToolBox(NSObjectFlag t) : base(t)
        {

        }

        public TexToolBox(CGRect frameRect):base(frameRect)
        {

        }
        #endregion
        #region Overrides 

        /// <summary>
        /// The empty override keeps NSBox's own press handling from running; the choice is made on
        /// release.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
        }

        public override void MouseUp(NSEvent theEvent)
        {
            // Raised on each mouse-up the box receives, with this box as the sender.
            ColorChosen?.Invoke(this,EventArgs.Empty);
        }
        #endregion
    }
}
