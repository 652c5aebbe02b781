// WARNING
//
// This file has been generated automatically by Visual Studio to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
//
using Foundation;
using System.CodeDom.Compiler;

namespace Wellevia.ClientApp.Mac.Views.Search.Filters
{
	[Register ("InstrumentsFilterView")]
	partial class InstrumentsFilterView
	{
		[Outlet]
		AppKit.NSBox boxGroupCount { get; set; }

		[Outlet]
		AppKit.NSBox boxSearchFieldUnderline { get; set; }

		[Outlet]
		AppKit.NSButton btnCancelSearch { get; set; }

		[Outlet]
		AppKit.NSButton btnReset { get; set; }

		[Outlet]
		AppKit.NSScrollView collectionScroll { get; set; }

		[Outlet]
		AppKit.NSTextField lblGroupCount { get; set; }

		[Outlet]
		AppKit.NSTextField lblInstrument { get; set; }

		[Outlet]
		AppKit.NSView selectedInstrumentsContainer { get; set; }

		[Outlet]
		AppKit.NSStackView stackSelectedInstruments { get; set; }

		[Outlet]
		AppKit.NSTableView tblView { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.TextFieldExtendedEvents txtFldSearch { get; set; }

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
