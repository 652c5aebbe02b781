/*
 * SQLite-mapped record of one viewing session of a resource: when logging started and ended,
 * seconds viewed, pages, IP addresses and offline state at opening and closing.
 */
using System;

using SQLite;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Models {
    public class TrackingDto : Entity {
        public string ResourceRef { get; set; }

        public int ResourceType { get; set; }

        public DateTime StartLogging { get; set; }

        public DateTime EndLogging { get; set; }

        public int ViewedInSeconds { get; set; }

        public string Pages { get; set; }

        public string IpAddress { get; set; }

        public string LastIpAddress { get; set; }

        public bool IsOfflineWhenOpening { get; set; }

        public bool IsOfflineWhenClosing { get; set; }

        public string DynamicSeatSessionRef { get; set; }

        public string CorrelationId { get; set; }

        /// <summary>
        /// Both obsolete members still map to table columns; any use in code raises a compiler
        /// warning.
        /// </summary>
        [Obsolete("Do not use this property")]
        public int IdleInSeconds { get; set; }

        [Obsolete("Do not use this property")]
        public bool IsOffline { get; set; }
    }
}
