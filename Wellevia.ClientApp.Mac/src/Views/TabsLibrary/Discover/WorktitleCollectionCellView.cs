/*
 * Work title cell view filled from a ContentItemViewModel: SetupView rounds two corners of the
 * cover container, copies title, subtitle and info into three labels, and has SetInstrumentImage
 * pick an icon for each of three instrument slots. Subviews reach the private fields through
 * set-only nib outlets, so SetupView may run only after the nib has connected them. Each slot
 * shows a bundled PNG named after the lowercased instrument icon or after a numbered placeholder.
 */
using AppKit;
using Foundation;
using System;
using System.Runtime.CompilerServices;
using CoreAnimation;
using CoreFoundation;
using Wellevia.ClientApp.Core;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.Constants;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.Base;
using ObjCRuntime;
using System.Linq;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
	/// <summary>
	/// Register exposes the class to the Objective-C runtime under this name.
	/// </summary>
	[Register("WorktitleCollectionCellView")]
	public class WorktitleCollectionCellView : BaseCollectionView
	{
		#region Private Variables
        private ViewWithCommand _clickAreaContextMenu;
		private ViewWithCommand _coverContainer;
        private ImageFillAspectView _imgContextMenu;
		private MvxCachedImageView _imgCover;

		/// <summary>
		/// Instrument slots 1, 2 and 3, filled from positions 0, 1 and 2 of the model's icon list.
		/// </summary>
		private NSImageView _instrumentImageView1;
		private NSImageView _instrumentImageView2;
		private NSImageView _instrumentImageView3;
		private NSTextField _lblDescription;
		private NSTextField _lblInstruments;
		private NSTextField _lblTitle;

		#endregion

		#region Constructors

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WorktitleCollectionCellView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WorktitleCollectionCellView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		#endregion

		#region Private Custom Actions

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetupView(ContentItemViewModel model)
		{
			#region Additional Config

            // Does not read model, so it runs even for a null model; the mask names the two
            // maximum-Y corners and the radius is 20.
            _coverContainer.SetCornerRadius(20.0f, CACornerMask.MinXMaxYCorner | CACornerMask.MaxXMaxYCorner);
			_lblTitle.StringValue = model?.Title ?? string.Empty;
			_lblDescription.StringValue = model?.Sub ?? string.Empty;
			// Info fills the instruments text label; the icon slots below come from
			// InstrumentationIcons instead.
			_lblInstruments.StringValue = model?.Info ?? string.Empty;
			SetInstrumentImage(_instrumentImageView1, model, 0);
			SetInstrumentImage(_instrumentImageView2, model, 1);
			SetInstrumentImage(_instrumentImageView3, model, 2);

			#endregion
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void SetInstrumentImage(NSImageView imageView, ContentItemViewModel model, int position)
		{
			var image = String.Empty;
			// When the list has only 2 entries, position 2 gives no icon, so slot 3 shows
			// "instrument_placeholder_3.png".
			var instrument = model?.InstrumentationIcons == null ? "Piano" : model.InstrumentationIcons.Count <= position ? null : model.InstrumentationIcons[position].Icon;
			// The asset name is the lowercased icon name, so every icon needs a matching
			// "<name>.png" in the bundle.
			var instrumentString = instrument?.ToLower();
            // Slots are numbered from 1 while positions start at 0, so position 0 maps to
            // placeholder 1.
            var newPosition = position + 1;

            // Built before the null check; for a null instrument this is just ".png" and is
            // replaced below. An entry whose Icon is null also ends up with the placeholder.
            image = instrumentString + ".png";

			// A missing icon uses the slot placeholder.
			if (instrument == null)
            {
				image = "instrument_placeholder_" + newPosition + ".png";
            }

			// Scales the icon up or down to fit the view while keeping its aspect ratio.
			imageView.ImageScaling = NSImageScale.ProportionallyUpOrDown;
			// ImageNamed returns null when no image of that name exists, which leaves the slot
			// empty.
			imageView.Image = NSImage.ImageNamed(image);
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
        NSImageView instrumentImageView1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _instrumentImageView1 = value; }
        }

        [Outlet]
        NSImageView instrumentImageView2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _instrumentImageView2 = value; }
        }

        [Outlet]
        NSImageView instrumentImageView3
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _instrumentImageView3 = value; }
        }

        [Outlet]
        NSTextField lblDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _lblDescription = value; }
        }

        [Outlet]
        NSTextField lblInstruments
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _lblInstruments = value; }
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
