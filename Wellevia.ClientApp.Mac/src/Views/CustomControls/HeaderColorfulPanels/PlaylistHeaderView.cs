using System;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels
{
	/// <summary>
	/// The root view of a colourful header: the panel with the cover, the texts and the header's
	/// button. A click on it runs its command.
	/// </summary>
	[Register("PlaylistHeaderView")]
	public class PlaylistHeaderView : CustomViewBase<PlaylistHeaderView>
	{
		public PlaylistHeaderView()
		{
		}

		public PlaylistHeaderView(CGRect frameRect) : base(frameRect)
		{
		}

		public PlaylistHeaderView(NSCoder coder) : base(coder)
		{
		}

		protected internal PlaylistHeaderView(IntPtr handle) : base(handle)
		{
		}

		public PlaylistHeaderContentView Content => content;

		[Outlet]
		private PlaylistHeaderContentView content { get; set; }
	}
}
