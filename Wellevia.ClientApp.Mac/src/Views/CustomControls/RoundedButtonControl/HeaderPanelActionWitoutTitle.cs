/*
 * Subclass of HeaderPanelAction whose IsContentVisible override forwards writes to the base setter
 * and keeps the base getter.
 */
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.RoundedButtonControl
{
    public class HeaderPanelActionWitoutTitle : HeaderPanelAction
    {
        bool _isContentVisible;

        public override bool IsContentVisible
        {
            set => base.IsContentVisible = value;
        }
    }
}
