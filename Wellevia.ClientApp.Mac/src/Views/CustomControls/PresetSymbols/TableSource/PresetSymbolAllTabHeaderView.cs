/*
 * Section header for the all-symbols tab. SetupSection expects the view's first subview to be a
 * container with at least one child. It removes that child and adds a read-only rounded field,
 * sized to the container's bounds, showing the title in upper case; for example "Arrows" becomes
 * "ARROWS".
 */
using System;
using AppKit;
using Wellevia.ClientApp.Mac.Views.CustomControls.RoundedTextFields;
using Foundation;
using Wellevia.ClientApp.ScoreViewer.Constants;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource
{
    [Register("PresetSymbolAllTabHeaderView")]
    public class PresetSymbolAllTabHeaderView : NSView
    {
        public PresetSymbolAllTabHeaderView(IntPtr handle) : base(handle) => Initialize();

        [Export("initWithCoder:")]
        public PresetSymbolAllTabHeaderView(NSCoder coder) : base(coder) => Initialize();

        void Initialize()
        {
            WantsLayer = true;
        }

        public void SetupSection(string sectionTitle)
        {
            // Removes the container's current first child. Calling again on a container whose only
            // child is the earlier field therefore replaces the old title instead of stacking a
            // second one.
            this.Subviews[0].Subviews[0].RemoveFromSuperview();
            RoundedTextField roundedTextField = new RoundedTextField(this.Subviews[0].Bounds);
            roundedTextField.TextInsets = new CoreGraphics.CGSize(0, 2);
            roundedTextField.RoundedRadius = 2.0f;
            roundedTextField.BackgroundColor = NSColor.FromString(ScorePageColorConstants.Background1Color);
            // A null sectionTitle throws here.
            roundedTextField.StringValue = sectionTitle.ToUpper();
            roundedTextField.Editable = false;
            roundedTextField.Selectable = false;
            roundedTextField.Font = NSFont.BoldSystemFontOfSize(14);
            roundedTextField.Alignment = NSTextAlignment.Left;
            roundedTextField.TextColor = NSColor.FromString(ScorePageColorConstants.Gray3Color);
            this.Subviews[0].AddSubview(roundedTextField);
        }

        void ReleaseDesignerOutlets()
        {
        }
    }

    public class PresetSymbolsAllTabDelegateFlowLayout : NSCollectionViewDelegateFlowLayout
    {
        const int HeightSection = 30;
        const int ContentOffsetForSection = 8;
    }
}
