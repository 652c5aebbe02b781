/*
 * Keeps one disk cache per instrument version in a concurrent dictionary, creating a KdaDiskCache
 * with the resolved crypto service the first time a version is asked for. Get is the only place
 * caches are created; Delete and Reset drop them from the dictionary, and DeleteAllExcept passes
 * the given version to the Cleanup of every cache held.
 */
using System;
 using System.Collections.Concurrent;
 using System.Threading.Tasks;
 using MvvmCross;
 using MvvmCross.Logging;
 using Wellevia.ClientApp.ScoreViewer.Shared.Constants;
 using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
 
 namespace Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer
 {
     public class ScoreDiskCacheFactory : IScoreDiskCacheFactory
     {
         private readonly IMvxLog _log;
         /// <summary>
         /// Keyed by instrument version; being concurrent, Get may run from several threads at
         /// once.
         /// </summary>
         private ConcurrentDictionary<string, IScoreDiskCache> _caches;
 
         public ScoreDiskCacheFactory()
         {
             _caches = new ConcurrentDictionary<string, IScoreDiskCache>();
         }
 
         public async Task<bool> DeleteAllExcept(string instrumentVersion)
         {
             foreach (IScoreDiskCache value in _caches.Values)
             {
                 try
                 {
                     // A failing cache is skipped so the rest still get their Cleanup; the method
                     // returns true whatever happened.
                     await value.Cleanup(instrumentVersion);
                 }
                 catch (Exception)
                 {
                     // ignore
                 }
             }
 
             return true;
         }

         public IScoreDiskCache Get(string instrumentVersion)
         {
             // Under concurrent calls GetOrAdd may build more than one KdaDiskCache, but only one
             // is stored and returned for a version.
             return _caches.GetOrAdd(instrumentVersion,
                 version => new KdaDiskCache(version, Mvx.IoCProvider.Resolve<ICryptoService>()));
         }

         /// <summary>
         /// Removes the version's cache and its entries; true when entries were removed.
         /// </summary>
         public Task<bool> Delete(string instrumentVersion)
         {
             // Get creates a cache when none exists, so Cleanup runs even for a version that was
             // not in the dictionary.
             var cache = Get(instrumentVersion);
             _caches.TryRemove(instrumentVersion, out _);
             return cache.Cleanup(null);
         }

         /// <summary>
         /// Closes every cache and forgets them; their entries stay on disk.
         /// </summary>
         public async Task Reset()
         {
             foreach (IScoreDiskCache value in _caches.Values)
             {
                 await value.CloseAsync();
             }

             // If a CloseAsync throws, the loop stops and nothing is cleared.
             _caches.Clear();
         }
     }
 }
