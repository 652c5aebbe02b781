/*
 * Base for symbols drawn as one path: subclasses supply GetPath, and GetPaths yields it once.
 */
using System.Collections.Generic;
using Wellevia.DynamicSymbols.Models;

namespace Wellevia.DynamicSymbols.Symbols
{
    internal abstract class SingleElementDynamicSymbol : DynamicSymbol
    {
        protected SingleElementDynamicSymbol(Settings settings, Point startPoint) : base(settings, startPoint)
        {
        }

        protected abstract Path GetPath();

        /// <summary>
        /// Being an iterator, it runs GetPath each time the result is enumerated, giving a fresh
        /// path.
        /// </summary>
        public override IEnumerable<Path> GetPaths()
        {
            yield return GetPath();
        }
    }
}
