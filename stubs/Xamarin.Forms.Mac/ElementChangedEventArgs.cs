// Stand-in for Xamarin.Forms.Platform.MacOS (not served): the element a renderer had and the one it has now.
using System;

namespace Xamarin.Forms.Platform.MacOS
{
	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement OldElement { get; }

		public TElement NewElement { get; }
	}
}
