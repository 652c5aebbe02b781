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
	[Register ("InstrumentFilterItemView")]
	partial class InstrumentFilterItemView
	{
		[Outlet]
		AppKit.NSTextField lblCount { get; set; }

		[Outlet]
		AppKit.NSTextField lblInstrument { get; set; }

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
