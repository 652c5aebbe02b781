/*
 * Provides the page-range chips of the print screen. PagesRangeCell is a chip with a number label
 * whose single and double clicks run the commands set on the cell. SelectedPagesSource sets up
 * each chip for a PagesRangeItemModel and subscribes to the item's IsSelectedChanged to restyle
 * the label. It keeps a handler per cell in a dictionary so the old one is detached when the cell
 * is set up again. The source also gives index paths, stores ratios and reloads chips.
 */
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using System.Threading.Tasks;
using MvvmCross.Commands;

namespace Wellevia.ClientApp.Mac.Views.Printing
{
    /// <summary>
    /// Registers the class under this name for the native runtime and the interface file.
    /// </summary>
    [Register("PagesRangeCell")]
    public class PagesRangeCell : BaseCollectionView
    {
        /// <summary>
        /// Both recognizers are kept in fields so ReleaseDesignerOutlets can dispose them.
        /// </summary>
        NSClickGestureRecognizer _singleClickRecognizer;
        NSClickGestureRecognizer _doubleClickRecognizer;

        public PagesRangeCell()
        {
            // Made in code, the cell loads the interface file named after it, which connects its
            // outlets.
            NSBundle.MainBundle.LoadNibNamed(nameof(PagesRangeCell), this, out _);
            // Runs after the interface file has loaded, so the outlet and recognizers are in
            // place.
            Initialize();
        }

        [Export("initWithCoder:")]
        public PagesRangeCell(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        protected internal PagesRangeCell (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        #region Props
        /// <summary>
        /// Set by the owner and read only by the click recognizers when a click arrives.
        /// </summary>
        public IMvxCommand SingleClick { set; private get; }
        public IMvxAsyncCommand DoubleClick { set; private get; }
        public NSTextField PagesNumberLabel => pagesNumberLabel;
        #endregion

        #region Private Methods

        void Initialize()
        {
            // A plain recognizer fires on one click and runs SingleClick.
            _singleClickRecognizer = new NSClickGestureRecognizer(() =>
               {
                  SingleClick.Execute();
               });
            // Needs two clicks and awaits DoubleClick's asynchronous run.
            _doubleClickRecognizer = new NSClickGestureRecognizer(async () => await DoubleClick.ExecuteAsync()) { NumberOfClicksRequired = 2 };
            // The double-click recognizer is added before the single-click one, and neither is set
            // here to wait for the other.
            AddGestureRecognizer(_doubleClickRecognizer);
            AddGestureRecognizer(_singleClickRecognizer);
        }
        #endregion

        #region Outlets

        [Outlet]
        NSTextField pagesNumberLabel { get; set; }

        #endregion

        #region Special Methods

        /// <summary>
        /// Disposes the two recognizers and the label outlet, clearing each reference.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_singleClickRecognizer != null)
            {
                _singleClickRecognizer.Dispose();
                _singleClickRecognizer = null;
            }

            if (_doubleClickRecognizer != null)
            {
                _doubleClickRecognizer.Dispose();
                _doubleClickRecognizer = null;
            }

            if (pagesNumberLabel != null)
            {
                pagesNumberLabel.Dispose();
                pagesNumberLabel = null;
            }

        }

        #endregion
    }

    public class SelectedPagesSource : BaseCollectionViewDataSource<PagesRangeItemModel, PagesRangeCell>
    {
        #region Private Fields
        private Action<PagesRangeItemModel> _onItemClicked;
        private Func<PagesRangeItemModel, Task> _onItemDoubleClicked;
        /// <summary>
        /// Maps each cell to the item and handler of its latest setup, so the handler can be
        /// detached later.
        /// </summary>
        private readonly Dictionary<PagesRangeCell, Tuple<PagesRangeItemModel, EventHandler>> _selectionHandlers = new Dictionary<PagesRangeCell, Tuple<PagesRangeItemModel, EventHandler>>();
        #endregion

        public SelectedPagesSource(NSCollectionView collectionView, string itemIdentifier)
            : base(collectionView, itemIdentifier)
        {
            // Lets the collection view create PagesRangeCollectionViewItem instances for this
            // identifier.
            collectionView.RegisterClassForItem(typeof(PagesRangeCollectionViewItem), itemIdentifier);
        }

        #region Overrides of BaseCollectionViewDataSource<PagesRangeItemModel,PagesRangeCell>

        public override void SetupView(PagesRangeItemModel model, PagesRangeCell view)
        {
            base.SetupView(model, view);

            // The cell's handler from its previous setup is detached first, so a reused cell or a
            // re-run setup keeps one handler, for the item it shows now.
            if (_selectionHandlers.TryGetValue(view, out var previous))
            {
                previous.Item1.IsSelectedChanged -= previous.Item2;
            }
            // Runs only when IsSelectedChanged fires; setup itself does not restyle the label.
            EventHandler handler = (s, e) =>
            {
                if (view?.PagesNumberLabel != null)
                {
                    // Keeps the label's text and swaps only its attributes: underlined with a gray
                    // background when selected, otherwise gray stroke on white, centred in both.
                    view.PagesNumberLabel.AttributedStringValue = (model.IsSelected) ? new NSAttributedString(view.PagesNumberLabel.StringValue, PagesNumberLabelAttributes) : new NSAttributedString(view.PagesNumberLabel.StringValue,
                         underlineStyle: NSUnderlineStyle.None,
                         strokeColor: NSColor.Gray,
                         backgroundColor: NSColor.White,
                         paragraphStyle: new NSMutableParagraphStyle { Alignment = NSTextAlignment.Center }
                    );
                }
            };
            model.IsSelectedChanged += handler;
            // Replaces any earlier entry for this cell.
            _selectionHandlers[view] = Tuple.Create(model, handler);
        }

        /// <summary>
        /// The index paths of the chips shown, one for each item, in order.
        /// </summary>
        public NSIndexPath[] Paths => Enumerable.Range(0, Items.Count).Select(i => NSIndexPath.FromItemSection(i, 0)).ToArray();

        /// <summary>
        /// Keeps the ratio chosen for the range at the index path.
        /// </summary>
        public void SetRatio(NSIndexPath indexPath, double ratio)
        {
            // Only the path's item number indexes Items; its section is not used.
            Items[indexPath.Item].Ratio = ratio;
        }

        /// <summary>
        /// Shows the chips at the index paths again.
        /// </summary>
        public void ReloadItems(NSIndexPath[] paths)
        {
            // Asks the collection view to redraw these items, which runs their setup again.
            CollectionView.ReloadItems(new NSSet(paths));
        }

        /// <summary>
        /// A new attribute set is built on each read.
        /// </summary>
        public static NSStringAttributes PagesNumberLabelAttributes => new NSStringAttributes()
        {
            UnderlineStyle = (int)NSUnderlineStyle.Single,
            StrokeColor = NSColor.White,
            BackgroundColor = NSColor.Gray,
            ParagraphStyle = new NSMutableParagraphStyle { Alignment = NSTextAlignment.Center }
        };
        #endregion
    }
}
