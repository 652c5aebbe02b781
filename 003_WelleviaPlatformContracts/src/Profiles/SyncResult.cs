namespace Wellevia.Platform.Contracts.Profiles
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    ///  Sync Result
    /// </summary>
    public class SyncResult<T>
        where T : EntityModel, new()
    {
        /// <summary>
        /// Sets the server last sync.
        /// </summary>
        /// <value>The server last sync.</value>
        public DateTime ServerLastSync { private get; set; }

        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <value>The data.</value>
        public IEnumerable<T> Data { private get; set; }
    }
}
