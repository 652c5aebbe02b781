/*
 * Keeps one page's draw elements in a concurrent dictionary keyed by string, reports a rough
 * memory estimate for them, and hands out snapshot lists of their ids and elements. Disposing
 * releases each element's Skia path and paint before emptying the dictionary.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    public sealed class PageAnnotationsModel : IDisposable
    {
        public readonly ConcurrentDictionary<string, DrawElement> _pageAnnotations;
        private bool _disposed;

        // Draw element Meta Data: 158 bytes (+ string pointers)
        // Arbitrarily assume 1024 as not any fixed fields (besides Id and LayerId should be bigger than 0 bytes)
        private const long DrawElementMetadataAvgSizeInBytes = 1024;

        public PageAnnotationsModel()
        {
            _pageAnnotations = new ConcurrentDictionary<string, DrawElement>();
        }

        /// <summary>
        /// An estimate, not a measurement: element count times 1024, so 3 elements give 3072 bytes.
        /// </summary>
        public long ByteCount => _pageAnnotations.Count * DrawElementMetadataAvgSizeInBytes;

        /// <summary>
        /// ToList copies the keys and values, so callers can enumerate them while other threads
        /// change the dictionary.
        /// </summary>
        public IEnumerable<string> AnnotationIds => _pageAnnotations.Keys.ToList();
        public IEnumerable<DrawElement> Annotations => _pageAnnotations.Values.ToList();

        private void Dispose(bool disposing)
        {
            // A second Dispose call returns here and frees nothing twice.
            if (_disposed) return;

            if (disposing)
            {
                // Each element's native path and paint are disposed before the entries are
                // cleared, because once cleared the elements can no longer be reached here.
                _pageAnnotations.ForEach(x =>
                {
                    x.Value.SkPath?.Dispose();
                    x.Value.SkPaint?.Dispose();
                });

                // Managed resources
                _pageAnnotations.Clear();
            }

            // unmanaged resources
            _disposed = true;
        }

        public void Dispose() => Dispose(true);
    }
}
