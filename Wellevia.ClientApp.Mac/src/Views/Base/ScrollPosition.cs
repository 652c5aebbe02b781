/*
 * Marks a scroll as being at the start, in between, or at the end.
 */
using CoreGraphics;
using MvvmCross.Binding.BindingContext;
using Cirrious.FluentLayouts.Mac;
using AppKit;
using Wellevia.ClientApp.Mac.Helpers;

namespace Wellevia.ClientApp.Mac.Views.Base
{
	public enum ScrollPosition
	{
		Start,
		SomwhereInTheMiddle,
		End,
	}
}
