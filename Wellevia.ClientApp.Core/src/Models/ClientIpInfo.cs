using System;

namespace Wellevia.ClientApp.Core.Models
{
    /// <summary>
    /// Represents the IP address with expiration date.
    /// </summary>
    public class ClientIpInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClientIpInfo"/> class.
        /// </summary>
        public ClientIpInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientIpInfo"/> class.
        /// </summary>
        /// <param name="ipAddress">IP address.</param>
        public ClientIpInfo(string ipAddress)
        {
            // ExpiresAt is left at its default, DateTime.MinValue, so a caller must set the expiry
            // time after using this constructor.
            this.IpAddress = ipAddress;
        }

        /// <summary>
        /// Gets or sets the IP address.
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// Gets or sets the expiration date.
        /// </summary>
        public DateTime ExpiresAt { get; set; }

        /// <summary>
        /// Gets a value indicating whether entry is expired.
        /// </summary>
        public bool IsExpired => DateTime.UtcNow >= ExpiresAt;
    }
}
