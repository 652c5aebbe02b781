/*
 * A nib-backed header panel whose designer outlets (cover image, title, description, total
 * duration and remove button) stay private and are exposed as read-only properties for binding
 * code. The outlets are filled when the nib loads, so the properties are null before then.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels
{
	/// <summary>
	/// The panel of a colourful header: cover image, title, description, a details line and the
	/// header's button.
	/// </summary>
	[Register("PlaylistHeaderContentView")]
	public class PlaylistHeaderContentView : CustomViewBase<PlaylistHeaderContentView>
	{
		public PlaylistHeaderContentView()
		{
		}

		public PlaylistHeaderContentView(CGRect frameRect) : base(frameRect)
		{
		}

		public PlaylistHeaderContentView(NSCoder coder) : base(coder)
		{
		}

		/// <summary>
		/// Called by the Xamarin runtime to wrap an existing native object; it must stay for nib
		/// loading to work.
		/// </summary>
		protected internal PlaylistHeaderContentView(IntPtr handle) : base(handle)
		{
		}

		public MvxCachedImageView ImageCover => imageCover;

		public NSTextField Title => title;

		public NSTextField Description => description;

		public NSTextField TotalDuration => totalDuration;

		public NSButton RemoveButton => removeButton;

		[Outlet]
		private MvxCachedImageView imageCover { get; set; }

		[Outlet]
		private NSTextField title { get; set; }

		[Outlet]
		private NSTextField description { get; set; }

		[Outlet]
		private NSTextField totalDuration { get; set; }

		[Outlet]
		private NSButton removeButton { get; set; }
	}
}
