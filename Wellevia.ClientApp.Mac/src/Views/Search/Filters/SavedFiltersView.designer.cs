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
	[Register ("SavedFiltersView")]
	partial class SavedFiltersView
	{
		[Outlet]
		AppKit.NSTextField emptyListLabel { get; set; }

		[Outlet]
		AppKit.NSTableView tblView { get; set; }

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
