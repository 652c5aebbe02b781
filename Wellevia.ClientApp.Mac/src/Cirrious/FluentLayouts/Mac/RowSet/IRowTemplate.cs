/*
 * Contract for turning a container and its views into one row's layout constraints.
 */
using System.Collections.Generic;
using AppKit;

namespace Cirrious.FluentLayouts.Mac.RowSet
{
    public interface IRowTemplate
    {
        IEnumerable<FluentLayout> Generate(NSView container, params NSView[] views);
    }
}
