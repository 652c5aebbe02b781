/*
 * Pairs a row template with the views laid out inside that row, given through the constructor or
 * the write-only properties.
 */
using System.Collections.Generic;
using AppKit;
using System.Linq;

namespace Cirrious.FluentLayouts.Mac.RowSet
{
    public class Row
    {
        // For interior layout
        private IRowTemplate _rowTemplate;
        /// <summary>
        /// Starts empty rather than null, so a row made with the parameterless constructor holds no
        /// views until Views is set.
        /// </summary>
        private IEnumerable<NSView> _views = Enumerable.Empty<NSView>();

        public IRowTemplate Template { set => _rowTemplate = value; }
        public IEnumerable<NSView> Views { set => _views = value; }

        public Row()
        {
        }

        public Row(IRowTemplate rowTemplate, params NSView[] views)
        {
            _rowTemplate = rowTemplate;
            _views = views;
        }
    }
}
