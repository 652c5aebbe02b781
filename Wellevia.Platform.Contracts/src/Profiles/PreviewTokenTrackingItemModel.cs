namespace Wellevia.Platform.Contracts.Profiles
{

    using System;

    using Wellevia.Platform.Contracts.Content;

    /// <summary>
    /// Preview token tracking item model as used in the REST APIs
    /// </summary>
    public sealed class PreviewTokenTrackingItemModel : EntityModel
    {
        /// <summary>
        /// Sets the preview token reference
        /// </summary>
        /// <value>
        /// The preview token reference
        /// </value>
        public string PreviewTokenRef { get; set; }

        /// <summary>
        /// Sets the resource
        /// </summary>
        /// <value>
        /// The resource
        /// </value>
        public LinkModel Resource { get; set; }

        /// <summary>
        /// Sets the start logging
        /// </summary>
        /// <value>
        /// The start logging
        /// </value>
        public DateTime StartLogging { get; set; }

        /// <summary>
        /// Sets the end logging
        /// </summary>
        /// <value>
        /// The end logging
        /// </value>
        public DateTime EndLogging { get; set; }

        /// <summary>
        /// Sets the viewed in seconds
        /// </summary>
        /// <value>
        /// The viewed in seconds
        /// </value>
        public int ViewedInSeconds { get; set; }

        /// <summary>
        /// Sets the pages
        /// </summary>
        /// <value>
        /// The pages
        /// </value>
        public string Pages { get; set; }
        
        /// <summary>
        /// Sets the ip address
        /// </summary>
        /// <value>
        /// The ip address
        /// </value>
        public string IpAddress { get; set; }
        
        /// <summary>
        /// Sets the last ip address
        /// </summary>
        /// <value>
        /// The last ip address
        /// </value>
        public string LastIpAddress { get; set; }

        /// <summary>
        /// Sets the is offline when opening
        /// </summary>
        /// <value>
        /// The is offline when opening
        /// </value>
        public bool IsOfflineWhenOpening { get; set; }

        /// <summary>
        /// Sets the is offline when closing
        /// </summary>
        /// <value>
        /// The is offline when closing
        /// </value>
        public bool IsOfflineWhenClosing { get; set; }
    }
}
