/*
 * A small tag view for one selected instrument filter item, showing its name and its count when
 * that is above zero. Create builds the two labels in code and stores the model. The labels are
 * filled only when the view enters a window; from then on, the count label follows the model's
 * property changes on the main thread. Dispose takes the handler off the model and drops the
 * model.
 */
using System;
using System.ComponentModel;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Core.Navigation;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;

namespace Wellevia.ClientApp.Mac.Views.Search.Filters
{
    public partial class InstrumentFilterItemView : CustomViewBase<InstrumentFilterItemView>
    {
        private InstrumentFilterItem _model;

        public InstrumentFilterItemView()
        {
        }

        public InstrumentFilterItemView(NSCoder coder) : base(coder)
        {

        }
    
        public InstrumentFilterItemView(CGRect frameRect)
        {
        }
      
        protected InstrumentFilterItemView(NSObjectFlag t)
        {
        }

        protected internal InstrumentFilterItemView(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// A tag view for the item, with its name and count labels side by side.
        /// </summary>
        public static InstrumentFilterItemView Create(InstrumentFilterItem model)
        {
            // The outlets are filled with new text fields here, so this view's labels do not come
            // from a layout.
            var view = new InstrumentFilterItemView { lblInstrument = new NSTextField(), lblCount = new NSTextField() };
            view.AddSubview(view.lblInstrument);
            view.AddSubview(view.lblCount);
            // The model is only stored at this point. Its values reach the labels in
            // ViewDidMoveToWindow, so Model must be set before the view joins a window.
            view.Model = model;
            return view;
        }

        public NSTextField LblInstrument => lblInstrument;
        public NSTextField LblCount => lblCount;
        public InstrumentFilterItem Model
        {
            set { _model = value; }
        }

        public override void ViewDidMoveToWindow()
        {
            base.ViewDidMoveToWindow();
            // A count of 0 or below hides the count label. For example, Count 0 hides it and Count
            // 3 shows "3".
            lblCount.Hidden = _model.Count <= 0;
            lblInstrument.StringValue = _model.Name;
            lblCount.IntValue = _model.Count;
            // An earlier subscription is taken off first, so the handler runs once per change.
            _model.PropertyChanged -= InstrumentFilterItemChangeHandler;
            _model.PropertyChanged += InstrumentFilterItemChangeHandler;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
             _model.PropertyChanged -= InstrumentFilterItemChangeHandler;
            _model = null;
        }

        private void InstrumentFilterItemChangeHandler(object sender, PropertyChangedEventArgs e)
        {
            // The handler reads only Count, whichever property changed. The label update is queued
            // on the main thread whatever thread raised the event.
            BeginInvokeOnMainThread(() => lblCount.IntValue = (sender as InstrumentFilterItem).Count);
        }
    }
}
