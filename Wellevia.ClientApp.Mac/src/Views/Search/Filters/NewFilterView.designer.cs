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
	[Register ("NewFilterView")]
	partial class NewFilterView
	{
		[Outlet]
		AppKit.NSBox boxBtnSave { get; set; }

		[Outlet]
		AppKit.NSBox boxTxtFldUnderline { get; set; }

		[Outlet]
		AppKit.NSButton btnClear { get; set; }

		[Outlet]
		AppKit.NSTextField lblSave { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.TextFieldExtendedEvents txtFld { get; set; }

		[Outlet]
		AppKit.NSTextField validationLabel { get; set; }

		[Outlet]
		Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand viewCommandSave { get; set; }

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
