/*
 * Wraps a label outlet and exposes it read-only through LoginProviderLabel, so callers can fill or
 * style it.
 */
using AppKit;
using Foundation;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
	[Register("SocialButtonAppleView")]
	public class SocialButtonAppleView : CustomViewBase<SocialButtonAppleView>
	{
		[Outlet]
		private NSTextField loginProviderLbl { get; set; }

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
		/// Disposes and clears the outlet, so a repeat call does nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (loginProviderLbl != null)
			{
				loginProviderLbl.Dispose();
				loginProviderLbl = null;
			}
		}
		#endregion
	}
}
