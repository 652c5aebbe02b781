/*
 * A cell view for one instrument, with an image and a label. The interface file connects them
 * through private setter-only outlet properties, and Img and Lbl expose them for reading. Setting
 * IsSelected refreshes the state-dependent look only when the value changes.
 */
using System;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    /// <summary>
    /// Registered under this name so the interface file and Objective-C can refer to the class.
    /// </summary>
    [Register("InstrumentCollectionView")]
    public class InstrumentCollectionView : Base.BaseCollectionView
    {
        private bool _isSelected;
        private NSImageView _img;
        private NSTextField _lbl;

        #region Constructors

        public InstrumentCollectionView() {
        }

        public InstrumentCollectionView(NSCoder coder) : base(coder) {
        }

        protected internal InstrumentCollectionView(IntPtr handle) : base(handle) {
        }

        #endregion

        //strongly typed view accessor
        public NSImageView Img => _img;
        /// <summary>
        /// Img and Lbl are null until the outlets are connected.
        /// </summary>
        public NSTextField Lbl => _lbl;

        public bool IsSelected {
            set {
                // An equal value returns early, so the refresh below runs only on a real change.
                if (_isSelected == value)
                    return;

                _isSelected = value;
                SetActiveStateDependentValues();
            }
        }

        private void SetActiveStateDependentValues() {
        }

        #region Designer outlets

        [Outlet]
        private NSImageView img {
            set => _img = value;
        }

        [Outlet]
        private NSTextField lbl {
            set => _lbl = value;
        }

        //Release the designer outlets
        private void ReleaseDesignerOutlets() {
        }

        #endregion
    }
}
