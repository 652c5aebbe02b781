/*
 * An image-only cell view for an instrument icon, its image taken from an outlet. The coder and
 * native-handle constructors run Initialize, while the parameterless one does not.
 */
using System;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    [Register ("InstrumentIconCollectionItemView")]
    public class InstrumentIconCollectionItemView : Base.BaseCollectionView
    {
        private NSImageView _img;

        //strongly typed view accessor
        public NSImageView Img => _img;

        #region Constructors

        public InstrumentIconCollectionItemView()
        {
        }

        public InstrumentIconCollectionItemView (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        protected internal InstrumentIconCollectionItemView (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        #endregion

        void Initialize ()
        {

        }

        #region Designer outlets

        [Outlet]
        private NSImageView img {
            // Img stays null until the interface file connects this outlet.
            set => _img = value;
        }

        private void ReleaseDesignerOutlets()
        {
        }

        #endregion
    }
}
