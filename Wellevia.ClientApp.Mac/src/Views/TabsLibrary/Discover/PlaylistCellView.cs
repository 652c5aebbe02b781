/*
 * Playlist cell view whose cover, owner, context-menu and label subviews arrive through set-only
 * nib outlets that store them in private fields. SetupView copies a ContentItemViewModel's title,
 * subtitle and creator into the labels and resets the cover's corner radius. It reads the label
 * and cover fields directly, so it may run only after the nib has connected those outlets. Both
 * constructors call Initialize after the base constructor.
 */
using AppKit;
using Foundation;
using System;
using System.Runtime.CompilerServices;
using CoreAnimation;
using CoreFoundation;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.Constants;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.Base;
using ObjCRuntime;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
	/// <summary>
	/// Register exposes the class to the Objective-C runtime under this name.
	/// </summary>
	[Register("PlaylistCellView")]
	public class PlaylistCellView : BaseCollectionView
	{
		#region Private Variables
        /// <summary>
        /// Each field stays null until the matching outlet below is set during nib loading.
        /// </summary>
        private ViewWithCommand _clickAreaContextMenu;
		private ViewWithCommand _coverContainer;

        private ImageFillAspectView _imgContextMenu;
		private MvxCachedImageView _imgCover;
		private MvxCachedImageView _imgOwner;

		private NSTextField _lblCoverTitle;
        private WelleviaTextField _lblDescription;
		private NSTextField _lblOwner;
		private NSTextField _lblTitle;

		#endregion

		#region Constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlaylistCellView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlaylistCellView(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		#endregion

		#region Custom Actions
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetupView(ContentItemViewModel model)
		{
			// Each step is null-guarded, so a null model or title leaves the cover label empty.
			// The title is uppercased.
			_lblCoverTitle.StringValue = model?.Title?.ToUpper() ?? string.Empty;
			// Same title as the cover label but in its own case; e.g. Title "Morning Mix" shows
			// "MORNING MIX" on the cover and "Morning Mix" here.
			_lblTitle.StringValue = model?.Title ?? string.Empty;
			_lblDescription.StringValue = model?.Sub ?? string.Empty;
			// Creator fills the owner label; like the other labels it gets an empty string, never
			// null, when model or the value is null.
			_lblOwner.StringValue = model?.Creator ?? string.Empty;

		    // Set to zero on every setup; this goes through the layer, so the cover image view has
		    // to be layer-backed.
		    _imgCover.Layer.CornerRadius = 0;
		}
        #endregion

        #region Private Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
		private void Initialize()
		{
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReleaseDesignerOutlets()
		{
		}

        #endregion

        #region Event Handlers

        [Outlet]
		ViewWithCommand clickAreaContextMenu
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _clickAreaContextMenu = value; }
		}

		[Outlet]
		ViewWithCommand coverContainer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _coverContainer = value; }
		}

		[Outlet]
		ImageFillAspectView imgContextMenu
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _imgContextMenu = value; }
		}

		[Outlet]
		MvxCachedImageView imgCover
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _imgCover = value; }
		}

		[Outlet]
		MvxCachedImageView imgOwner
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _imgOwner = value; }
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
		NSTextField lblOwner
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _lblOwner = value; }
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
