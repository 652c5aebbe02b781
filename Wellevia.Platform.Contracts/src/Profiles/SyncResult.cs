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
        /// Gets or sets the server last sync.
        /// </summary>
        /// <value>The server last sync.</value>
        public DateTime ServerLastSync { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public IEnumerable<T> Data { get; set; }
    }
}
