/*
 * Shared music cell view loaded from its nib: set-only outlets store the cover container, cover
 * image and three labels in private fields, and SetupView writes the model's title, uppercased,
 * into the cover label only. Both constructors call Initialize after the base constructor.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
	/// <summary>
	/// Register exposes the class to the Objective-C runtime under this name.
	/// </summary>
	[Register("SharedMusicCellView")]
	public class SharedMusicCellView : BaseCollectionView
	{
		#region Private Variables
		/// <summary>
		/// Stays null until the coverContainer outlet is set during nib loading; the other fields
		/// follow the same rule.
		/// </summary>
		ViewWithCommand _coverContainer;

		MvxCachedImageView _imgCover;

		NSTextField _lblCoverTitle;
        WelleviaTextField _lblDescription;
		NSTextField _lblTitle;

		#endregion
		#region Constructors

		// Called when created from unmanaged code
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SharedMusicCellView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SharedMusicCellView(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		#endregion

		#region Customs Actions
		/// <summary>
		/// Needs the lblCoverTitle outlet connected; e.g. Title "Jazz Nights" becomes "JAZZ
		/// NIGHTS", using the current culture's casing rules.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetupView(ContentItemViewModel model)
		{
			// Unlike the playlist cell, this one does not guard model, so a null model throws
			// here. A null Title gives an empty label text.
			_lblCoverTitle.StringValue = model.Title?.ToUpper() ?? string.Empty;
		}
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Initialize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ReleaseDesignerOutlets()
		{
		}
		#region Event Handlers

		/// <summary>
		/// The nib loader assigns these outlets by name; they have no getters.
		/// </summary>
		[Outlet]
		ViewWithCommand coverContainer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _coverContainer = value; }
		}

		[Outlet]
		MvxCachedImageView imgCover
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _imgCover = value; }
		}
		[Outlet]
		NSTextField lblCoverTitle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _lblCoverTitle = value; }
		}
		[Outlet]
		WelleviaTextField lblDescription
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _lblDescription = value; }
		}

		[Outlet]
		NSTextField lblTitle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _lblTitle = value; }
		}
		#endregion
	}
}
