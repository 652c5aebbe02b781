namespace Wellevia.Platform.Contracts.Profiles
{

    using System;

    using Wellevia.Platform.Contracts.Content;

    /// <summary>
    /// Tracking model as used in the REST APIs
    /// </summary>
    public class TrackingModel : EntityModel
    {
        /// <summary>
        /// Sets the user reference
        /// </summary>
        /// <value>
        /// The user reference
        /// </value>
        public string UserRef { get; set; }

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

        /// <summary>
        /// Sets the idle in seconds
        /// </summary>
        /// <value>The idle in seconds.</value>
        public int IdleInSeconds { get; set; }

        /// <summary>
        /// Sets the dynamic seat session reference
        /// </summary>
        /// <value>
        /// The dynamic seat session reference
        /// </value>
        public string DynamicSeatSessionRef { get; set; }

        /// <summary>
        /// Sets the correlation identifier. It is a plain string with no format check, so any value
        /// a caller sends is accepted as it stands.
        /// </summary>
        public string CorrelationId { get; set; }

        /// <summary>
        /// Sets the screensharing enabled
        /// </summary>
        /// <value>
        /// The screensharing enabled
        /// </value>
        public bool? ScreenSharingEnabled { get; set; }


        /// <summary>
        /// Sets the is offline flag. It is marked obsolete without the error flag, so code that
        /// still sets it compiles with a warning rather than failing. The property stays on the
        /// contract, so payloads that include it still bind. The separate opening and closing
        /// offline flags sit alongside it on this model.
        /// </summary>
        [Obsolete("Property is deprecated")]
        public bool IsOffline { get; set; }

    }
}
