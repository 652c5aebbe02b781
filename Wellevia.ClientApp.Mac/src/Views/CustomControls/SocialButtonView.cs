/*
 * Wraps an icon outlet and a label outlet and exposes both read-only, so callers set the image and
 * text directly on those views.
 */
using AppKit;
using Foundation;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
	[Register("SocialButtonView")]
	public class SocialButtonView : CustomViewBase<SocialButtonView>
	{
		[Outlet]
		private NSImageView loginProviderIcon { get; set; }
        [Outlet]
		private NSTextField loginProviderLbl { get; set; }

		public NSImageView LoginProviderIcon
        {
            get
            {
                return loginProviderIcon;
            }
        }

		public NSTextField LoginProviderLabel
        {
            get
            {
                return loginProviderLbl;
            }
        }

		private bool _initialized;

		#region Private methods
		void Initialize()
		{
			if (_initialized) return;
		}

		/// <summary>
		/// Disposes and clears each outlet in turn. A null outlet is skipped, so a repeat call does
		/// nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (loginProviderIcon != null)
			{
				loginProviderIcon.Dispose();
				loginProviderIcon = null;
			}

			if (loginProviderLbl != null)
			{
				loginProviderLbl.Dispose();
				loginProviderLbl = null;
			}
		}
		#endregion
	}
}
